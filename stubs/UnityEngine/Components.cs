// A stand-in for the Unity engine, not Unity: meshes, renderers, particles, sound, animation and
// text hold their state here; nothing is drawn or heard.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
	public class Mesh
	{
		Vector3[] vertexList = new Vector3[0];
		Vector3[] normalList = new Vector3[0];
		public int[] triangles = new int[0];

		/// <summary>The getter hands out a copy.</summary>
		public Vector3[] vertices
		{
			get { return (Vector3[])vertexList.Clone(); }
			set { vertexList = (Vector3[])value.Clone(); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])normalList.Clone(); }
			set { normalList = (Vector3[])value.Clone(); }
		}

		/// <summary>Each vertex gets the area-weighted mean of its triangles' normals.</summary>
		public void RecalculateNormals()
		{
			N.Vector3[] sums = new N.Vector3[vertexList.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				N.Vector3 a = vertexList[triangles[i]];
				N.Vector3 face = N.Vector3.Cross((N.Vector3)vertexList[triangles[i + 1]] - a, (N.Vector3)vertexList[triangles[i + 2]] - a);
				for (int corner = 0; corner < 3; corner++)
				{
					sums[triangles[i + corner]] += face;
				}
			}
			normalList = sums.Select(n => ((Vector3)n).normalized).ToArray();
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Material
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		internal override Component Copy()
		{
			Renderer copy = (Renderer)base.Copy();
			copy.material = new Material { color = material.color };
			return copy;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;

		/// <summary>The bursts emitted so far, for the host to read.</summary>
		public int bursts;

		public void Emit()
		{
			bursts++;
		}
	}

	public class ParticleAnimator : Component
	{
		public bool autodestruct;
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AnimationState
	{
		public float speed = 1;
	}

	public class Animation : Behaviour, IEnumerable
	{
		public List<AnimationState> states = new List<AnimationState>();
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}

		public IEnumerator GetEnumerator()
		{
			return states.GetEnumerator();
		}
	}

	public class TextMesh : Component
	{
		public string text;
	}
}
