// Builds the Startup scene as Unity would load it from its scene file: what its scripts read.
using UnityEngine;

static partial class Scenes
{
	// Startup: the first-run consent, the version / maintenance check and the patch download.
	static void Startup()
	{
		// Kit.Common gives the root its ButtonManager and main camera.
		GameObject root = Kit.Common("Startup");
		// The indicator sits at the top level, tagged "screen_indicator". Its collider, UIButton3D
		// and renderer are on the same object as ScreenIndicator.
		GameObject indicator = Kit.GO("ScreenIndicator", null, "screen_indicator");
		indicator.AddComponent<BoxCollider>();
		indicator.AddComponent<UIButton3D>();
		indicator.AddComponent<Renderer>();
		ScreenIndicator si = indicator.AddComponent<ScreenIndicator>();
		si.builtinIndicator = Kit.GO("indicator", indicator).AddComponent<PackedSprite>();
		si.builtinIndicator.gameObject.AddComponent<Renderer>();

		GameObject plc = Kit.GO("PatchListController", root);
		plc.AddComponent<FileDownload>();
		PatchListController patchList = plc.AddComponent<PatchListController>();

		GameObject go = Kit.GO("Startup", root);
		Startup startup = go.AddComponent<Startup>();
		StartupDownload sd = go.AddComponent<StartupDownload>();
		go.AddComponent<ServerComm>();
		go.AddComponent<ServerVersion>();
		// Three FileDownload children go under Startup, separate from the FileDownload on
		// PatchListController.
		for (int i = 0; i < 3; i++) Kit.GO("FileDownload" + i, go).AddComponent<FileDownload>();
		startup.cameraResize = go.AddComponent<GUICameraResize>();
		// Startup and StartupDownload share one dialog object.
		startup.dialog = sd.dialog = Kit.Dialog(root);
		sd.patchListController = patchList;
		sd.analytics = Kit.GO("AppGoogleAnalytics").AddComponent<AppGoogleAnalytics>();

		// Kit.Panels creates the four panels hidden, as children in argument order, so GetChild 0
		// is FirstDownload, 2 is Patch and 3 is ErrorRetry. Reordering the names breaks those
		// indexes.
		sd.pmDownload = Kit.Panels("pmDownload", root, "FirstDownload", "ListDownloading", "Patch", "ErrorRetry");
		GameObject first = sd.pmDownload.transform.GetChild(0).gameObject;
		Kit.Text("message", first).text = "The game data will be downloaded now.";	// the scene's own label
		// These buttons call methods on StartupDownload by name through EZ GUI's method-to-invoke.
		Kit.Button("btnDownloadStart", first, sd, "GUIDelegate_Downloadstart");
		Kit.Button("btnSkip", first, sd, "GUIDelegate_Skip");
		GameObject patch = sd.pmDownload.transform.GetChild(2).gameObject;
		sd.dlgDownload = patch.AddComponent<DownloadDialog>();
		sd.dlgDownload.textFile = Kit.Text("textFile", patch);
		sd.dlgDownload.textPercent = Kit.Text("textPercent", patch);
		sd.dlgDownload.pbFile = Kit.GO("pbFile", patch).AddComponent<UIProgressBar>();
		GameObject retry = sd.pmDownload.transform.GetChild(3).gameObject;
		sd.sprExitMsg = Kit.Text("sprExitMsg", retry);
		// Retry calls the same method as the first download's start button.
		Kit.Button("btnRetry", retry, sd, "GUIDelegate_Downloadstart");
	}
}
