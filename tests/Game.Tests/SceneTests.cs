using UnityEngine;
using Xunit;

public class SceneTests
{
	[Fact]
	public void LoadingASceneByNameRunsFromCreateToItsEndAndLoadsThatScene()
	{
		Stage.Reset();
		Stage.UIScene();
		// What the title has made before the lobby is loaded (scene_firstLoading, bundleLoader).
		Object.Instantiate(Resources.Load("_gProto", typeof(GameObject)));
		Object.Instantiate(Resources.Load("_gNet", typeof(GameObject)));
		Object.Instantiate(Resources.Load("_gManagerGame", typeof(GameObject)));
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
