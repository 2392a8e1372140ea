using UnityEngine;

/// <summary>
/// Per-object flags. This class only stores them and has no behaviour of its own.
/// </summary>
public class ObjectProperties : MonoBehaviour {
    public bool	canStick;
    public bool	canMelt;
    public bool	canMagnetStick;

    public ObjectProperties(){}

    // Use this for initialization
    void  Start (){}

    // Update is called once per frame
    void Update () {}
}
