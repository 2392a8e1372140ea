/*
 * Runs against ScoreServer instances on local ports. Play.UseServer points the HTTP proxy at one
 * so the game's web requests reach it, and Play.Until plays frames in real time while replies
 * arrive. One shared server serves the first two tests; the third starts its own.
 */
using System.Net.Http;
using UnityEngine;
using Xunit;

/// <summary>Best times and the version check, through the score server stand-in.</summary>
public class ServerTests
{
	static readonly ScoreServer server = new ScoreServer(0, "2");

	/// <summary>
	/// One time of 125 seconds is submitted over HTTP before the run, so the list starts with one
	/// entry. After submitting, the new name is expected above that entry, the times read 0:01 then
	/// 2:05, and the Submit button is gone.
	/// </summary>
	[Fact]
	public void BestTimes_ASubmittedTimeComesBackInTheListFastestFirst()
	{
		Play.Start();
		Play.UseServer(server.port);
		new HttpClient().GetStringAsync($"http://127.0.0.1:{server.port}/page/GooBallMadness/gbm_best_times.php?l=GooBallLevel01&n=Bob&t=125").Wait();
		PortalTrigger portal = Level.MakeTrigger("Portal", Vector3.zero).AddComponent<PortalTrigger>();
		Play.Frames(60);
		Play.Enter(portal.gameObject);
		Assert.True(Play.Until(() => Host.gui.Contains("Bob\n")));
		Host.Type(0, "Ann Lee");
		Host.Press("Submit");
		Assert.True(Play.Until(() => Host.gui.Contains("Ann Lee\nBob\n")));
		Assert.Contains("0:01\n2:05\n", Host.gui);
		Assert.DoesNotContain("Submit", Host.gui);
	}

	[Fact]
	public void Version_ANewerVersionShowsTheNoticeAndItsButtonOpensThePageAndQuits()
	{
		Play.Start();
		Play.UseServer(server.port);
		// expectedVersion 1 against the shared server is expected to bring up the Version 2
		// notice. Its button opens one page and sets Host.quit.
		Play.camera.AddComponent<VersionCheck>().expectedVersion = 1;
		Assert.True(Play.Until(() => Host.gui.Contains("Version 2 now available")));
		Host.Press("Quit and Get Latest Version");
		Play.Frames();
		Assert.Equal(new[] { "http://www.studio.example/?page_id=46" }, Host.openedURLs);
		Assert.True(Host.quit);
	}

	/// <summary>
	/// With a matching version the check finishes, setting currentVersionText, but draws nothing.
	/// With no server, a probe WWW to the same url waits until its request fails, so the check's
	/// own request has had time to fail as well, and currentVersionText stays null.
	/// </summary>
	[Fact]
	public void Version_AnEqualVersionOrNoServerShowsNothing()
	{
		Play.Start();
		Play.UseServer(new ScoreServer(0, "1").port);
		VersionCheck check = Play.camera.AddComponent<VersionCheck>();
		check.expectedVersion = 1;
		Assert.True(Play.Until(() => check.currentVersionText != null));
		Play.Frames();
		Assert.DoesNotContain(Host.gui, text => text.StartsWith("Version"));
		Play.Start();
		check = Play.camera.AddComponent<VersionCheck>();
		WWW probe = new WWW(check.url);
		Assert.True(Play.Until(() => probe.isDone) && probe.error != null);
		Play.Frames();
		Assert.Null(check.currentVersionText);
		Assert.DoesNotContain(Host.gui, text => text.StartsWith("Version"));
	}
}
