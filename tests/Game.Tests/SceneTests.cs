using UnityEngine;
using Xunit;

public class SceneTests
{
	[Fact]
	public void LoadingASceneByNameRunsFromCreateToItsEndAndLoadsThatScene()
	{
		Stage.Reset();
		SceneBase scene = Stage.UIScene();
		// The lobby's world map reads its layouts from UIRes2.
		Stage.Bundle(scene, "UIRes2");
		// What the title has made before the lobby is loaded (scene_firstLoading, bundleLoader).
		Stage.Prefab<GameObject>("_gProto");
		Stage.Prefab<GameObject>("_gNet");
		Stage.Prefab<GameObject>("_gManagerGame");
		Stage.Frames(1);

		scene_loading.Create("scene_lobby");
		Assert.Equal(1, scene_loading.GetProgress());
		Assert.True(scene_loading.IsLoading());
		int frames = 0;
		while (scene_lobby._this == null && frames < 300)
		{
			EngineLoop.Step();
			++frames;
		}
		Assert.True(scene_lobby._this != null, "the lobby scene was not loaded");
		while (scene_loading.IsLoading() && frames < 600)
		{
			EngineLoop.Step();
			++frames;
		}
		Assert.Equal(0, scene_loading.GetProgress());
		Assert.True(scene_loading._this == null);
	}
}
