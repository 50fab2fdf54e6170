/*
 * Checks engine parts one at a time: the StateMachine's queue order, FadeQuad and FadeEffect
 * timing, a grid, scroll bar, camera viewport and debug text from Engine.json, a spawned effect's
 * lifetime, the memory service's collection cadence, movie components and realtime waits. States
 * A, B and C record their entry in the shared Trace list, which the state test clears first. Frame
 * counts assume 60 frames a second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Continuation = Adventure.Continuation;
using FSM;
using UnityEngine;
using Xunit;

public class EngineJobsTests : WorldTest
{
	/// <summary>
	/// Static so states the machine creates can write to it without a reference to the test.
	/// </summary>
	static readonly List<string> Trace = new List<string>();
	class Owner { }
	class A : StateMachine<Owner>.State
	{
		int runs_;
		/// <summary>
		/// Pushing C while A enters queues C behind B, which the test pushed already.
		/// </summary>
		public override void Enter() { Trace.Add("A"); Push<C>(); }
		/// <summary>
		/// runs_ reaches 1 on the first call and continues, then 2 on the second and finishes.
		/// </summary>
		public override Continuation Execute() { return ++runs_ < 2 ? Continuation.kContinue : Continuation.kFinish; }
	}
	class B : StateMachine<Owner>.State { public override void Enter() { Trace.Add("B"); } }
	class C : StateMachine<Owner>.State { public override void Enter() { Trace.Add("C"); } }

	[Fact]
	public void StateMachineRunsQueuedStatesInOrderUntilOneContinues()
	{
		Trace.Clear();
		var m = new StateMachine<Owner>(new Owner());
		m.Push<A>();
		m.Push<B>();
		// A continues on its first Execute, so the call stops with only A entered.
		m.Execute();
		Assert.Equal(new[] { "A" }, Trace);
		Assert.IsType<A>(m.GetCurrentState());
		// A finishes, then B and C enter in the same call, in queue order.
		m.Execute();
		Assert.Equal(new[] { "A", "B", "C" }, Trace);
		Assert.True(m.IsEnd());
	}

	[Fact]
	public void FadeQuadRampsAlphaOverFadeTime()
	{
		var fade = new GameObject("Fade").AddComponent<FadeQuad>();
		fade.Fadeout();
		var quad = fade.GetComponentInChildren<QuadVertexColor>();
		Assert.True(fade.IsFading());
		Frames(15);
		// After 15 frames the alpha is about half of 255, so the fade spans about 30 frames.
		Assert.InRange(quad.color.a, 120, 130);
		Frames(20);
		Assert.Equal(FadeQuad.State.kVisible, fade.state);
		Assert.Equal(255, quad.color.a);
		fade.Fadein();
		Frames(31);
		Assert.False(fade.IsFading());
		// Once faded in, the quad's object is switched off.
		Assert.False(quad.gameObject.activeSelf);
	}

	[Fact]
	public void FadeEffectSlidesAndShuttersTheQuad()
	{
		var fade = new GameObject("Fade").AddComponent<FadeEffect>();
		fade.FadeoutSlide(1);
		// The sliding quad is the 960-wide one; it starts off to the right at x 1280.
		var quad = fade.GetComponentsInChildren<QuadVertexColor>().First(q => q.size.x == 960);
		Assert.Equal(1280, quad.transform.localPosition.x);
		Frames(15);
		// Halfway, 15 of about 30 frames, it is near 640.
		Assert.InRange(quad.transform.localPosition.x, 630, 650);
		Frames(20);
		Assert.Equal(0, quad.transform.localPosition.x);
		Assert.Equal(FadeQuad.State.kVisible, fade.state);
		fade.FadeinShutter(1);
		Assert.True(fade.IsFading());
		Frames(35);
		Assert.Equal(-1320, quad.transform.localPosition.y);
		Assert.Equal(FadeQuad.State.kInvisible, fade.state);
		// The shutter closes from where it starts, without a jump.
		fade.FadeoutShutter(1);
		float start = quad.transform.localPosition.y;
		Frames(1);
		Assert.InRange(quad.transform.localPosition.y - start, -50, 50);
	}

	[Fact]
	public void GridScrollBarCameraAndDebugTextFollowTheirInputs()
	{
		Screen.width = 1000; Screen.height = 500;
		LoadScene("Engine.json");
		var debug = Find("Debug").GetComponent<DebugOnGUIText>();
		int updates = 0;
		debug.update_event += () => updates++;
		Frames(2);
		// B sits 10 to the right of A and C 20 below, so C starts a second row.
		Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(0, -20, 0) },
			new[] { "A", "B", "C" }.Select(n => Find("Grid/" + n).transform.localPosition));
		Assert.False(Find("Grid").GetComponent<UIGrid>().grid);
		var bar = Find("Bar").GetComponent<UI.List.UIScrollBar>();
		bar.ResizeScrollBar(20, 5);
		bar.ScrollToPosition(15);
		// A 5-unit view of 20 units scales the thumb to 5 / 20 = 0.25; scrolled to 15 it sits at
		// -15 × 0.25 = -3.75.
		Assert.Equal(0.25f, Find("Bar/Fore").transform.localScale.y);
		Assert.Equal(-3.75f, Find("Bar/Fore").transform.localPosition.y, 3);
		var rect = Camera.main.rect;
		// The view keeps 16:9 in a 1000 × 500 screen: 500 × 16 / 9 ≈ 889 pixels is 8/9 of the
		// width, centred with a margin of (1 − 8/9) / 2 = 1/18.
		Assert.Equal(8f / 9f, rect.width, 3);
		Assert.Equal(1f / 18f, rect.x, 3);
		// One update event a frame over two frames.
		Assert.Equal(2, updates);
		Assert.Contains(GUI.Drawn, d => d.Value == "hello" && d.Key.x == 5 && d.Key.y == 6);
	}

	[Fact]
	public void SpawnedEffectKeepsPrefabNameSurvivesLoadsAndGoesWhenDisabled()
	{
		LoadScene("Engine.json");
		Frames(2);
		var effect = GameObject.Find("Effect");
		Assert.NotNull(effect);
		UnityEngine.SceneManagement.SceneManager.LoadScene("Other");
		// The effect outlives the scene load that removes its spawner, and disabling it destroys
		// it by the next frame.
		Assert.True(effect != null && GameObject.Find("Spawner") == null);
		effect.SetActive(false);
		Frames(1);
		Assert.True(effect == null);
	}

	[Fact]
	public void MemoryServiceCollectsOnEveryNthFrame()
	{
		var service = new GameObject("Memory").AddComponent<TaldaDor.MkGo.Service.MkMemoryService>();
		// Three frames pass, then the fourth adds exactly one full collection.
		service.NeedGcCallFrameCount = 4;
		Frames(3);
		int before = GC.CollectionCount(GC.MaxGeneration);
		Frames(1);
		Assert.Equal(before + 1, GC.CollectionCount(GC.MaxGeneration));
	}

	[Fact]
	public void MoviesFinishAtOnceAndRealtimeWaitsIgnoreTimeScale()
	{
		var movie = new GameObject("Movie").AddComponent<MovieController>();
		Frames(1);
		// With no movie name the controller reports finished at once and Play fails, logging why.
		Assert.True(movie.IsFinish());
		Assert.False(movie.Play());
		Assert.Contains(World.Log, l => l.Contains("MovieName is empty"));
		var ios = movie.gameObject.AddComponent<PlayMovieIOS>();
		// Stop fails before a path is set and succeeds once a video plays.
		Assert.False(ios.Stop());
		ios.SetPath("op.mp4");
		Assert.True(ios.PlayVideo() && ios.Stop());

		// With time stopped, the 0.5 s realtime wait still ends between frame 29 and 31.
		Time.timeScale = 0;
		var wait = new WaitForSecondsRealtime(0.5f);
		Frames(29);
		Assert.True(wait.keepWaiting);
		Frames(2);
		Assert.False(wait.keepWaiting);
	}
}
