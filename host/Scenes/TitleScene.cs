// Builds the Title scene as Unity would load it from its scene file: what its scripts read.
using UnityEngine;

static partial class Scenes
{
	// Title: the start panels, the name and migration code entry, the credit, the invite button and the campaign news.
	static void Title()
	{
		// Kit.Common gives the scene's root object, and every object built below hangs from it.
		GameObject root = Kit.Common("Title");
		GameObject go = Kit.GO("TitleControl", root);
		// All sixteen server components go on TitleControl's own object, and they are added before
		// TitleControl itself.
		foreach (System.Type t in new[] { typeof(FileDownload), typeof(ServerComm), typeof(ServerGetAlreadyUser), typeof(ServerSrvTime),
			typeof(ServerMigration), typeof(ServerLoad), typeof(ServerSave), typeof(ServerGetPostItemlist), typeof(ServerDelPostItem),
			typeof(ServerRegistUser), typeof(ServerGetMigrationID), typeof(ServerGetPersonalID), typeof(ServerSetPersonalID),
			typeof(ServerUpdateDeviceToken), typeof(ServerLogRecord), typeof(ServerGetInviteID) })
			go.AddComponent(t);
		TitleControl tc = go.AddComponent<TitleControl>();

		// The background object gets a Renderer before its Background2D is added.
		GameObject bg = Kit.GO("back2d", root, "background2d");
		bg.AddComponent<Renderer>();
		tc.back2d = bg.AddComponent<Background2D>();
		tc.back2d.ResourceLoad = true;
		tc.back2d.FileNames = new[] { "title" };
		tc.genericDialog = Kit.Dialog(root);

		// The GetChild indexes below are taken to follow the order of the names given here: 0 is
		// TitleBack, 1 is NameInput, 2 is MigrationInput and 3 is Credit.
		tc.pmStart = Kit.Panels("pmStart", root, "TitleBack", "NameInput", "MigrationInput", "Credit");
		GameObject back = tc.pmStart.transform.GetChild(0).gameObject;
		Kit.Button("btnStart", back);
		// Each flag button's index in btnFlagArray is its place in flags, so btnWeb is element 0
		// and btnLogin is element 3.
		tc.btnFlagArray = new GameObject[4];
		string[] flags = { "btnWeb", "btnCredit", "btnMore", "btnLogin" };
		for (int i = 0; i < 4; i++) tc.btnFlagArray[i] = Kit.Button(flags[i], back).gameObject;
		tc.btnSocial = Kit.Button("btnSocial", back).gameObject;

		GameObject nameInput = tc.pmStart.transform.GetChild(1).gameObject;
		Kit.Button("btnNIField", nameInput);
		tc.stNIField = Kit.Text("stNIField", nameInput);
		GameObject icon = Kit.GO("icMakePlayerName", nameInput);
		icon.AddComponent<Renderer>();
		// The SysFontText's stText is a SpriteText made as a child of the icon, not of the
		// NameInput panel.
		tc.icMakePlayerName = icon.AddComponent<SysFontText>();
		tc.icMakePlayerName.stText = Kit.Text("stText", icon);
		Kit.Button("btnNISubmit", nameInput);
		Kit.Button("btnMigration", nameInput);

		GameObject mig = tc.pmStart.transform.GetChild(2).gameObject;
		Kit.Button("btnMigrationField", mig);
		tc.stMigrationField = Kit.Text("stMigrationField", mig);
		Kit.Button("btnMigrationSubmit", mig);
		Kit.Button("btnMigrationClose", mig);
		// The Credit panel holds only the button named btnRetCredit.
		Kit.Button("btnRetCredit", tc.pmStart.transform.GetChild(3).gameObject);

		tc.pnInvite = Kit.Panel("pnInvite", root, true).GetComponent<UIPanel>();
		Kit.Button("btnInvite", tc.pnInvite.gameObject);

		// The campaign news: each panel shows its title and body, with the buttons that page through them.
		tc.pmCampaign = Kit.Panels("pmCampaign", root, "News", "NewsPlusItem", "Sale");
		// Child 0 is News, 1 is NewsPlusItem and 2 is Sale, so the checks on i below pick panels
		// by that order.
		for (int i = 0; i < 3; i++) {
			GameObject p = tc.pmCampaign.transform.GetChild(i).gameObject;
			CampaignDialogUI ui = p.AddComponent<CampaignDialogUI>();
			ui.stTitle = Kit.Text("stTitle", p);
			ui.stBody = Kit.Text("stBody", p);
			Kit.Button("btnCampaignNext", p);
			Kit.Button("btnCampaignClose", p);
			// Only News and NewsPlusItem get the URL link button, and its tag is set to
			// campaignlinkbutton. Sale has no such button.
			if (i < 2) Kit.Button("btnCampaignURLLink", p).gameObject.tag = "campaignlinkbutton";
			// NewsPlusItem alone shows a present item sprite with its count.
			if (i == 1) {
				ui.sprPresentItem = Kit.GO("sprPresentItem", p).AddComponent<PackedSprite>();
				ui.txtPresentItemCount = Kit.Text("txtPresentItemCount", p);
			}
			// Sale alone gets the shop button, the access period text and CURRENCYINFO_MAX bonus
			// currency slots.
			if (i == 2) {
				Kit.Button("btnCampaignShop", p);
				ui.txtAccessPeriod = Kit.Text("txtAccessPeriod", p);
				// The four arrays are sized alike and filled together, so index u of each belongs
				// to one slot. For u = 0 every name ends in 0, as in sprBonusCurrency0.
				ui.sprBonusCurrency = new PackedSprite[MasterNewsFeed.CURRENCYINFO_MAX];
				ui.txtBonusCurrencyTitle = new SpriteText[MasterNewsFeed.CURRENCYINFO_MAX];
				ui.txtBonusCurrencyPrice = new SpriteText[MasterNewsFeed.CURRENCYINFO_MAX];
				ui.txtBonusCurrencyBadge = new SpriteText[MasterNewsFeed.CURRENCYINFO_MAX];
				for (int u = 0; u < MasterNewsFeed.CURRENCYINFO_MAX; u++) {
					ui.sprBonusCurrency[u] = Kit.GO("sprBonusCurrency" + u, p).AddComponent<PackedSprite>();
					ui.txtBonusCurrencyTitle[u] = Kit.Text("txtBonusCurrencyTitle" + u, p);
					ui.txtBonusCurrencyPrice[u] = Kit.Text("txtBonusCurrencyPrice" + u, p);
					ui.txtBonusCurrencyBadge[u] = Kit.Text("txtBonusCurrencyBadge" + u, p);
				}
			}
		}
	}
}
