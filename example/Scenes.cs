// The scenes in build order: the expansion-file loader that the Android build starts with, the game
// scene (build index 1), the other loaders and the debug scenes.
using System.IO;
using UnityEngine;

namespace Start
{
	public class StartOptions
	{
		// The scene to begin with.
		public string scene = "LoaderD";
		// A device whose memory is under the game's low-memory thresholds.
		public bool lowMemory;
		// The power-up and bonus cheat keys are on.
		public bool cheats;
		public int seed = 1;
		// Where the data folder (and ../assetbundles beside it) of the debug scenes go.
		public string dataPath = Path.Combine(Path.GetTempPath(), "runner-stand-in", "Data");
	}

	static class Scenes
	{
		public static readonly string[] Names = { "LoaderD", "GameScene", "Loader", "LoaderB", "SceneChanger", "AssetBundleTest", "EnvironmentTest", "Debug" };

		public static void Register(StartOptions options)
		{
			Application.dataPath = options.dataPath;
			SystemInfo.systemMemorySize = options.lowMemory ? 512 : 2048;
			SystemInfo.graphicsMemorySize = options.lowMemory ? 128 : 512;
			PaymentPlayStore.PlayStore.SetCatalogue(Store.Catalogue());
			Host.RegisterScene("LoaderD", () =>
			{
				LoaderD loader = Build.Obj("Loader").Add<LoaderD>();
				loader.levelName = "GameScene";
				loader.showLog = true;
				loader.log = Build.Obj("Log", loader.gameObject).Add<UILabel>();
			});
			Host.RegisterScene("GameScene", () => GameScene.Build(options));
			Host.RegisterScene("Loader", () =>
			{
				Loader loader = Build.Obj("Loader").Add<Loader>();
				loader.sceneName = "GameScene";
				loader.loadingScreen = Build.Obj("LoadingScreen");
				loader.loadingScreen.Add<UISprite>().spriteName = "loading";
			});
			Host.RegisterScene("LoaderB", () => Build.Obj("Loader").Add<LoaderB>().levelName = "GameScene");
			Host.RegisterScene("SceneChanger", () => Build.Obj("SceneChanger").Add<SceneChanger>().sceneName = "GameScene");
			Host.RegisterScene("AssetBundleTest", () =>
			{
				GameObject tree = Build.Prefab("Tree");
				Build.Obj("Trunk", tree).Add<MeshRenderer>().sharedMaterial = new Material("Bark");
				WriteBundle(options, "Props", tree);
				AssetBundleTest test = Build.Obj("AssetBundleTest").Add<AssetBundleTest>();
				test.BundleName = "Props";
				test.AssetName = "Tree";
			});
			Host.RegisterScene("EnvironmentTest", () =>
			{
				Build.Obj("GameObjectPool").Add<GameObjectPool>();
				Build.Obj("CoinManager").Add<CoinManager>().GetComponent<MegaShapeFollow>().Targets.Add(new MegaPathTarget());
				Track track = Bundles(options);
				InGameQualityManager quality = Build.Obj("InGameQualityManager").Add<InGameQualityManager>();
				quality.forceLowMemory = true;
				quality.lowMemoryEnvironments = new[] { track.branches, track.jungle, track.savannah };
				quality.fullEnvironments = quality.lowMemoryEnvironments;
				Build.Obj("WorldDirector").Add<WorldDirector>().lanesOffsets = (float[])Track.Lanes.Clone();
				EnvironmentAssetBundleTest test = Build.Obj("EnvironmentTest").Add<EnvironmentAssetBundleTest>();
				test.jungle = track.jungle;
				test.brenches = track.branches;
				test.savana = track.savannah;
			});
			Host.RegisterScene("Debug", () =>
			{
				GameObject go = Build.Obj("Debug");
				go.Add<HUDFPS>().label = Build.Obj("FPS", go).Add<UILabel>();
				go.Add<test_memory>();
			});
		}

		// A bundle file lists its assets' names; the engine's asset database holds the assets.
		static void WriteBundle(StartOptions options, string bundleName, params Object[] assets)
		{
			string folder = Path.Combine(options.dataPath, "..", "assetbundles");
			Directory.CreateDirectory(folder);
			string[] names = new string[assets.Length];
			for (int i = 0; i < assets.Length; i++)
				names[i] = assets[i].name;
			Resources.RegisterBundle(bundleName, assets);
			File.WriteAllLines(Path.Combine(folder, bundleName + ".assetbundle"), names);
		}

		// The environments' straight segments, also packed in one bundle per environment; the bundle
		// holds its own copies, which unloading it may destroy.
		static Track Bundles(StartOptions options)
		{
			Track track = new Track();
			foreach (Environment env in new[] { track.branches, track.jungle, track.savannah })
			{
				Object[] assets = new Object[env.straightSegmentsStr.Length];
				for (int i = 0; i < assets.Length; i++)
				{
					GameObject prefab = (GameObject)Resources.Load(env.name + "/" + env.straightSegmentsStr[i]);
					GameObject copy = (GameObject)Object.Instantiate(prefab);
					copy.name = prefab.name;
					assets[i] = Host.MakeAsset(copy);
				}
				WriteBundle(options, env.name + "_0", assets);
			}
			return track;
		}
	}
}
