/*
 * Runs the title scene. The camera is masked until the background has loaded, then the title panel
 * is shown, and button presses reach three handlers subscribed to the shared
 * ButtonFlowBase.flowEvent. Pressing Start launches event_btnPlay. It registers the device when
 * there is no player id, runs name entry or code migration for a new player, loads the server copy
 * and rolls it back if needed, then saves and syncs ids and achievements. It then grants mailbox
 * items and shows news before loading the Menu scene. campaignflow and cmakeflow store choices in
 * campaign_trig and guiIndex, which the running coroutines poll each frame, and is_enable_backexit
 * gates quitting with Escape.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.Text;


public class TitleControl : MonoBehaviour
{
    /// <summary>
    /// Button group locked around start-up and long-running flows, so taps are ignored while a
    /// coroutine owns the screen; each flow that locks it unlocks it on its exits.
    /// </summary>
    const int              BUTTON_GROUPINDEX = 0;
    /// <summary>
    /// Indices into btnFlagArray (Web 0, Credit 1, More 2, Login 3); the inspector order of that
    /// array has to match these values because viewTitleBack casts them straight to array indices.
    /// </summary>
    private enum ButtonFlagIndex
    {
        Web = 0,
        Credit,
        More,
        Login,
                
    };
    /// <summary>
    /// One granted mailbox item queued for a notice dialog that is shown after the grants are
    /// saved; message stays null unless the post carried its own text.
    /// </summary>
    internal struct PostItemInfo
    {
        internal PostDataMessage.MessageType  messageType;
        internal string                       message;
        internal MasterItem                   item;
    };
    
    /// <summary>
    /// Dialog layout names passed to genericDialog.Open; in the two-button layout the code treats
    /// lastButton 0 as the first choice (Yes or Retry).
    /// </summary>
    const string dialog_ok = "Ok";
    const string dialog_yesno = "YesNo";
    
    
    public UIPanelManager       			pmCampaign;
    /// <summary>
    /// News-dialog choice written by campaignflow and polled by process_campaigninfo: -1 waiting, 0
    /// next, 1 close, 2 shop, 3 open link.
    /// </summary>
    private int				  				campaign_trig;
    public SysFontText						icMakePlayerName;
	public SpriteText   					stPlayerError;
	public SpriteText   					stNIField;
	public SpriteText   					stMigrationField;

    private string 				 			make_player_name;
    private string 				 			make_migrationcode;
    /// <summary>
    /// Choice from the name and migration panels written by cmakeflow: -1 waiting, 1 submit name, 2
    /// open migration, 3 close migration, 4 submit migration code.
    /// </summary>
    private int								guiIndex;
    /// <summary>
    /// 1 while a keyboard opened by cmakeflow is pending; -1 marks a keyboard that went inactive
    /// without finishing, so its text is ignored.
    /// </summary>
    private int 							inputType = 0;

    /// <summary>
    /// Non-null while an on-screen keyboard session is open; cmakeflow opens a new one only when
    /// this is null, and process_charactermake sets it back to null after reading the text.
    /// </summary>
    private TouchScreenKeyboard				keyboard = null;
	
	public Background2D						back2d;
	public UIPanelManager					pmStart;
    public UIPanel pnInvite;
	public GameObject[]						btnFlagArray;
	private Camera   						camera2d;
	private SoundBGM						bgm;	
	public GenericDialog       				genericDialog;
	
	public GameObject						btnSocial;
	
	/// <summary>
	/// Culling mask saved in Awake and restored by scene_proc once the background reports done.
	/// </summary>
	private int								camlayer;
    private float                           scenewait = 0.0f;
    private string                          type_next = null;
    private bool                            is_charactermake = false;
    /// <summary>
    /// Enables Escape-to-quit in Update; cleared while a flow owns the screen and set again when
    /// the flow ends or the title is shown.
    /// </summary>
    private bool                            is_enable_backexit = false;
    /// <summary>
    /// While true, titleflow returns at once for every title button it handles.
    /// </summary>
    private bool                            is_view_bead = false;
    
    private AppTapjoy						tapjoy;
    
    /// <summary>
    /// Post count set by process_postcheck; together with countCampaignNews it decides whether the
    /// reward-point event may run before leaving the scene.
    /// </summary>
    private int                             countPostItem = 0;
    private int                             countCampaignNews = 0;
        

    // Use this for initialization
    void Awake() {
        
        // The saved mask is swapped for App.DisableCullMask, so nothing is drawn until scene_proc
        // restores camlayer after the background has loaded.
        camera2d = Camera.main;
        camlayer = camera2d.cullingMask;
        camera2d.cullingMask = App.DisableCullMask;

        is_enable_backexit = false;
        is_view_bead = false;

        GameTimeStatisticsManager.WithGameTime = false;
    }
    
    void Start() {
        
        // Every button event goes to all three handlers, and each one filters by the button name
        // it receives.
        ButtonFlowBase.flowEvent += new ButtonFlowEvent(titleflow);
        ButtonFlowBase.flowEvent += new ButtonFlowEvent(cmakeflow);
        ButtonFlowBase.flowEvent += new ButtonFlowEvent(campaignflow);

        AdvertiseView.Begin(1);
        
        // Buttons stay locked until scene_proc finishes its start-up sequence and unlocks the
        // group.
        ButtonManager.Lock(BUTTON_GROUPINDEX);
        
        tapjoy     = AppTapjoy.GetObjectInScene();
        bgm        = SoundBGM.GetObjectInScene();
        
        StartCoroutine(scene_proc());
        
        socialplatform_show();
    }
    
    public void OnTouch_AdvertiseOff()
    {
        AdvertiseView.End();
    }
    
    /// <summary>
    /// Maps news-dialog button names to campaign_trig values; any other name leaves the value
    /// unchanged, so a waiting loop keeps waiting.
    /// </summary>
    void campaignflow(string uiname, int groupIndex, ButtonFlowBase ui)
    {
        if (uiname == "btnCampaignNext"){
              
            campaign_trig = 0;
            
        } else if (uiname == "btnCampaignClose"){
    
            campaign_trig = 1;
            
        } else if (uiname == "btnCampaignShop"){
    
            campaign_trig = 2;
            
        } else if (uiname == "btnCampaignURLLink"){
    
            campaign_trig = 3;
        }
    }
    
    /// <summary>
    /// Downloads the news text for the player's language and region, then shows each entry whose
    /// access window contains srvtime, one dialog at a time, waiting on campaign_trig after each. A
    /// download error, an empty file or a non-zero Initialize result ends the step without any
    /// dialog. Close and Shop stop the walk early, while the link choice opens the URL and then
    /// waits again on the same entry.
    /// </summary>
    private IEnumerator process_campaigninfo(DateTime srvtime)
    {
        pmCampaign.Dismiss();
        
        string cul = ABPath.GetIntegratedLanguageResource(App.loginPlayer.codeLanguage, App.loginPlayer.codeRegion);
        // Example: if the resource suffix for the player's language is "en", the file read is
        // {URL_NEWSFEED}/MasterTelop_en.txt.
        string url = string.Format("{0}/MasterTelop_{1}.txt", App.URL_NEWSFEED, cul);
        
        FileDownload dl = GetComponent<FileDownload>();
        
        dl.StartWWW(url);
        // Polls the downloader once per frame; the loop ends only when it reports done.
        while(!dl.isDone){
            yield return null;
        }
        if (dl.error != null){
            yield break;
        }
        // A null or zero-length body is treated like a failed download and skips the news step.
        if (dl.receive_file == null || dl.receive_file.Length <= 0){
            yield break;
        }
        string txt = System.Text.Encoding.UTF8.GetString(dl.receive_file, 0, dl.receive_file.Length);
        if (txt == null){
            yield break;
        }
        // Any non-zero result from Initialize stops the news step before any panel opens.
        if (MasterNewsFeed.Initialize(txt, App.subMarketType) != 0){
            yield break;
        }
        MasterNewsFeed[] mnfl = MasterNewsFeed.GetAll();
        if (mnfl == null){
            MasterNewsFeed.Release();
            yield break;
        }
        // The caller began the screen indicator; it is ended here, once usable data exists and
        // before the first dialog appears.
        ScreenIndicator.End();
        for(int i=0; i<mnfl.Length; i++){
            
            MasterNewsFeed mnf = mnfl[i];
            // Entries are filtered by server time rather than device time, so changing the device
            // clock does not change which news is shown.
            if (!mnf.access_date.Contains(srvtime)){
                continue;
            }
            // Counted before display; a non-zero count stops event_btnPlay from running the
            // reward-point event.
            countCampaignNews++;
            
            // Reset to waiting before the panel opens, so a tap from the previous entry cannot be
            // taken as this entry's answer.
            campaign_trig = -1;
            
            switch(mnf.newsType){
            
                case MasterNewsFeed.NewsType.NEWS:
                    // The three news types differ only in the panel name and the extra fill step:
                    // none for NEWS, a bonus item for NEWS_PLUSITEM, and per-index currency info
                    // for SALE.
                    pmCampaign.BringIn("News", UIPanelManager.MENU_DIRECTION.Forwards);
                    // Shows or hides the link button for this entry before the player can tap it.
                    updateLinkURLButton(pmCampaign.gameObject, mnf);
                    {
                        CampaignDialogUI cdui = pmCampaign.CurrentPanel.GetComponent<CampaignDialogUI>();
                        if (cdui != null){
                            cdui.stTitle.Text = mnf.title;
                            cdui.stBody.Text = mnf.body;
            
                            if (cdui.slUI != null){
                                // Refreshes the scroll list and returns it to the top, so a long
                                // body from a previous entry does not leave the new one scrolled.
                                cdui.slUI.UpdateCamera();
                                cdui.slUI.ScrollListTo(0);
                            }
                        }
                    }
                    break;
                
                case MasterNewsFeed.NewsType.NEWS_PLUSITEM:
                    pmCampaign.BringIn("NewsPlusItem", UIPanelManager.MENU_DIRECTION.Forwards);
                    updateLinkURLButton(pmCampaign.gameObject, mnf);
                    {
                        CampaignDialogUI cdui = pmCampaign.CurrentPanel.GetComponent<CampaignDialogUI>();
                        if (cdui != null){
                            cdui.stTitle.Text = mnf.title;
                            cdui.stBody.Text = mnf.body;
            
                            if (cdui.slUI != null){
                                cdui.slUI.UpdateCamera();
                                cdui.slUI.ScrollListTo(0);
                            }
                            
                            if (mnf.item_id != null){
                                cdui.SetBonusItem(mnf.item_id);
                            }
                        }
                    }               
                    break;
                
                case MasterNewsFeed.NewsType.SALE:
                    pmCampaign.BringIn("Sale", UIPanelManager.MENU_DIRECTION.Forwards);
                    updateLinkURLButton(pmCampaign.gameObject, mnf);
                    {
                        CampaignDialogUI cdui = pmCampaign.CurrentPanel.GetComponent<CampaignDialogUI>();
                        if (cdui != null){
                            cdui.stTitle.Text = mnf.title;
                            cdui.stBody.Text = mnf.body;
            
                            if (cdui.slUI != null){
                                cdui.slUI.UpdateCamera();
                                cdui.slUI.ScrollListTo(0);
                            }
                            
                            // Entry u of currency_info fills sale slot u of the dialog.
                            for(int u=0; u<mnf.currency_info.Length; u++){
                                cdui.SetCampaignSaleCurrency(u, mnf.currency_info[u]);
                            }
                        }
                    }
                    break;
            
            }
// Re-entered after a link was opened, so the same entry waits for another choice.
while_jump:;
            // Yields one frame at a time until campaignflow records a choice.
            while(campaign_trig < 0){ yield return null; }
            if (campaign_trig == 0){
            
                //NEXT
                
            }else if (campaign_trig == 1){
            
                //CLOSE
                break;
                
            }else if (campaign_trig == 2){
            
                //TO_SHOP
                
                MenuControl.GotoDirectShop = true;
                // Sets the direct-shop flag on MenuControl and stops showing further entries.
                break;
                
            }else if (campaign_trig == 3){
                
                //TO WEBPAGE
                yield return null;
                // An entry without a url still returns to waiting; its link button was hidden by
                // updateLinkURLButton.
                if (mnf.url != null){
                    Application.OpenURL(mnf.url);
                }
                yield return null;
                // Back to waiting, so the same dialog stays up until Next, Close or Shop is
                // pressed.
                campaign_trig = -1;
                goto while_jump;                
            }
                        
            // Next: dismiss this entry and pause 0.3 s before the following panel comes in.
            pmCampaign.Dismiss();
            yield return new WaitForSeconds(0.3f);
        }
        // Releases the parsed news once the walk ends, whether it ran through the last entry or
        // stopped on Close or Shop.
        MasterNewsFeed.Release();
        
        pmCampaign.Dismiss();
        yield return null;        
    }
    
    /// <summary>
    /// Enables the buttons tagged campaignlinkbutton under go only when the entry has a url;
    /// buttons with other tags are not touched.
    /// </summary>
    private void updateLinkURLButton(GameObject go, MasterNewsFeed mnf)
    {
        ButtonFlow[] list = go.GetComponentsInChildren<ButtonFlow>();
        if (list == null){
            return;
        }
        for(int i=0; i<list.Length; i++)
        {
            // The tag selects the link button among all ButtonFlow children of the panel manager.
            if (list[i].CompareTag("campaignlinkbutton")){
                if (mnf.url == null){
                    list[i].gameObject.SetActive(false);
                }else{
                    list[i].gameObject.SetActive(true);
                }
            }
        }
    }
    
    /// <summary>
    /// Runs after a new player is made. When the device has an advertising id, the server is asked
    /// whether it already knows that user, and a known user stops here. Otherwise the server time
    /// is checked against LocaleSettings.eelineRange. Inside a range, the unlock flag is set,
    /// eeafPlugin is initialised, CPI is called with the player id and the data is saved. Both
    /// server calls retry every 3 seconds with no limit and no dialog while an error is returned.
    /// </summary>
    private IEnumerator didregist_eeline()
    {
        LoginPlayer lgp = App.loginPlayer;
        
        bool alreadyuser = false;
        
        if (!string.IsNullOrEmpty(lgp.AdmobAdvertiseID))
        {
            
while_loadfail:

            ServerGetAlreadyUser aluser = GetComponent<ServerGetAlreadyUser>();
            
            // The lookup key is the advertising id that event_btnPlay copied onto loginPlayer.
            aluser.StartComm("GPADID", lgp.AdmobAdvertiseID);
            while(!aluser.isDone){
                yield return null;
            }
            if (aluser.error != null){
                yield return new WaitForSeconds(3.0f);
                goto while_loadfail;
            }
            alreadyuser = aluser.AlreadyUser;            
        }


        if (alreadyuser){
            yield break;
        }


// Server time comes from the server so the range check does not depend on the device clock.
while_srvtime:;
        ServerSrvTime srvt = GetComponent<ServerSrvTime>();
        srvt.StartComm();
        while(!srvt.isDone){
            yield return null;
        }
        if (srvt.error != null){
            yield return new WaitForSeconds(3.0f);
            goto while_srvtime;
        }

        DateTime date = srvt.serverDateTimeUTC;
        
        List<LocaleSettings.EELineRange> l = LocaleSettings.eelineRange;
        
        bool eelineenable = false;        
        for(int i=0; i<l.Count; i++)
        {
            LocaleSettings.EELineRange er = l[i];
            // Inclusive at both ends: a date equal to start or end counts as inside the range.
            if (er.start <= date && date <= er.end){
                eelineenable = true;
                break;
            }
        }
        if (!eelineenable){
            yield break;
        }
        
        App.unlock.SetRaw("UNLOCK_EELINEUSER", 1);

        ScreenIndicator.End();
        // The code yields single frames and one-second waits between ADINIT, CPI and the save,
        // giving each plugin call time to run before the next step.
        yield return null;
        eeafPlugin.ADINIT();
        yield return null;
        yield return null;
        
        yield return new WaitForSeconds(1.0f);

        yield return null;
        yield return null;

        eeafPlugin.CPI(App.EELINE_CSID, App.EELINE_SCHEMENAME, string.Empty, lgp.player_id);
        
        SaveData.Save();
        yield return null;
        yield return null;
        yield return new WaitForSeconds(1.0f);
        yield return null;
        yield return null;
    }

    
    /// <summary>
    /// Handles the name-entry and migration buttons. The two field buttons open the on-screen
    /// keyboard with the current value, using the ASCII-capable type for the migration code. The
    /// other buttons set guiIndex for process_charactermake to act on.
    /// </summary>
    void cmakeflow(string uiname, int groupIndex, ButtonFlowBase ui)
    {
        
        if (uiname == "btnNIField"){
            
            // Ignored while a keyboard is already open, so repeated taps do not start a second
            // session.
            if (keyboard == null){
                inputType = 1;

                // The label is cleared while typing; process_charactermake writes an accepted name
                // to icMakePlayerName, not to this label.
                stNIField.Text = string.Empty;

                keyboard = TouchScreenKeyboard.Open(
                    				make_player_name,
                                    TouchScreenKeyboardType.Default);
            }
            
        }else
        
        if (uiname == "btnMigrationField"){
            
            if (keyboard == null){
                inputType = 1;
                
                stMigrationField.Text = string.Empty;

                keyboard = TouchScreenKeyboard.Open(
                    				make_migrationcode,
                                    TouchScreenKeyboardType.ASCIICapable);
            }
            
        }else
        
        if (uiname == "btnNISubmit"){
            // The submitted name is read from make_player_name, which holds only text that passed
            // checkName.
            guiIndex = 1;
        }else
        if (uiname == "btnMigration"){
            guiIndex = 2;
        }else
        if (uiname == "btnMigrationClose"){
            guiIndex = 3;
        }else
        if (uiname == "btnMigrationSubmit"){
            guiIndex = 4;
        }
    }

    
    /// <summary>
    /// Runs the new-player flow as a set of labelled states. Submitting a name creates a fresh
    /// Player. Entering a migration code asks the server to begin migration, loads the old
    /// account's data into a fresh Player, saves it locally and confirms the migration. Both paths
    /// then upload the data with ServerSave, and choosing No after a failed upload returns to name
    /// entry. Keyboard text is polled inside the same loops that wait on guiIndex.
    /// </summary>
    private IEnumerator process_charactermake()
    {
        keyboard = null;
        
// Starts over with an empty name; this state is reached again after closing migration or declining
// a retry of a failed save.
while_kbdmake:{
        
        pmStart.BringIn("NameInput", UIPanelManager.MENU_DIRECTION.Forwards);
        
        make_player_name = string.Empty;
        icMakePlayerName.SetText(make_player_name);
        
        yield return null;
// Re-entered when Submit is pressed with an empty name.
while_decide:        
        guiIndex = -1;
        inputType = 0;
        keyboard = null;
        while(guiIndex < 0){
            yield return null;
            if (keyboard != null){
                // Waits for the keyboard to finish; if it turns inactive without finishing,
                // inputType -1 makes the text below be ignored.
                while(keyboard.done == false){
                    yield return null;
                    if (keyboard.done == false && keyboard.active == false){
                        inputType = -1;
                        guiIndex = -1;
                        break;
                    }
                }
                // The text is still read after a cancel, but the inputType check stops it from
                // being used.
                string txt = keyboard.text;
       
                if (inputType == 1){
                    // A rejected name shows a dialog and keeps the previously accepted name.
                    if (checkName(txt) == false){
                        genericDialog.Open(TitleControl.dialog_ok, Text.Get("TITLE_TXTNI_ERROR1"), Text.Get("GENERICDIALOG_OK"));
                        while(genericDialog.isOpen){
                            yield return null;
                        }

                    }else{
                        make_player_name = txt;
                        icMakePlayerName.SetText(make_player_name);
                    }
                }
                keyboard = null;
            }
        }
        
        
        // Submit: checkName already ran while typing, so only emptiness is checked here.
        if (guiIndex == 1){
            
            if (string.IsNullOrEmpty(make_player_name)){
                genericDialog.Open(TitleControl.dialog_ok, Text.Get("TITLE_TXTNI_ERROR3"), Text.Get("GENERICDIALOG_OK"));
                while(genericDialog.isOpen){
                    yield return null;
                }
                goto while_decide;
            }
            
            // The new Player takes the player id the server issued to loginPlayer, and the name is
            // set before ResetStartedParam is called.
            Player npl = new Player();
            npl.player_id = App.loginPlayer.player_id;
            npl.name = make_player_name;
            npl.ResetStartedParam();
            
            // currentPlayer is replaced and saved locally before the ServerSave upload further
            // down.
            App.currentPlayer = npl;
            SaveData.Save();
            
            AppGoogleAnalytics.SendEvent("タイトル", "名前入力", "確定", 0);
            
        }else if (guiIndex == 2){
           
            // Migration: switch panels and wait for a code entry or Close.
            pmStart.BringIn("MigrationInput", UIPanelManager.MENU_DIRECTION.Forwards);

            make_migrationcode = string.Empty;
            
            yield return null;
while_migrationdecide:        
            guiIndex = -1;
            inputType = 0;
            keyboard = null;
            while(guiIndex < 0){
                yield return null;
                if (keyboard != null){
                    while(keyboard.done == false){
                        yield return null;
                        if (keyboard.done == false && keyboard.active == false){
                            inputType = -1;
                            guiIndex = -1;
                            break;
                        }
                    }
                    string txt = keyboard.text;
                    // Whitespace around the code is trimmed before it is validated and stored.
                    txt = txt.Trim();
                    
                    if (inputType == 1){
                        if (checkMigrationCode(txt) == false){
                            genericDialog.Open(TitleControl.dialog_ok, Text.Get("TITLE_ERRORMIGRATIONCODE"), Text.Get("GENERICDIALOG_OK"));
                            while(genericDialog.isOpen){
                                yield return null;
                            }
                        }else{
                            make_migrationcode = txt;
                            stMigrationField.Text = make_migrationcode;
                        }
                    }
                    keyboard = null;
                }
            }
            
            // Close goes back to name entry; any other choice, 4 for submit, sends
            // make_migrationcode to the server.
            if (guiIndex == 3){
                goto while_kbdmake;
                
            }
                
// Begin request: after a comm failure, Yes sends it again and No returns to code entry.
while_migrationconfirm:
            
            ScreenIndicator.Begin();
            
            ServerMigration migr  = GetComponent<ServerMigration>();
            
            migr.StartComm(ServerMigration.ModeType.Begin, make_migrationcode);
            
            while(!migr.isDone){
                yield return null;
            }
            
            if (migr.error != null){
                ScreenIndicator.End();
                
                genericDialog.Open(TitleControl.dialog_yesno, Text.Get("TITLE_ERROR_COMM_FAIL"), Text.Get("GENERICDIALOG_YN_YES"), Text.Get("GENERICDIALOG_YN_NO"));
                while(genericDialog.isOpen){
                    yield return null;
                }
                if (genericDialog.lastButton == 0){
                    goto while_migrationconfirm;
                }
                goto while_migrationdecide;
            }
            
            // An invalid or already-used code, or a reply with no original player id, sends the
            // user back to code entry.
            if (migr.migration_state == ServerMigration.MigrationState.CodeError ||
                migr.migration_state == ServerMigration.MigrationState.Already ||
                string.IsNullOrEmpty(migr.original_player_id))
            {
                ScreenIndicator.End();
                genericDialog.Open(TitleControl.dialog_ok, Text.Get("TITLE_ERRORMIGRATIONCODE"), Text.Get("GENERICDIALOG_OK"));
                while(genericDialog.isOpen){
                    yield return null;
                }
                goto while_migrationdecide;
            }
            
            // NotAllow shows its own message but returns to code entry in the same way.
            if (migr.migration_state == ServerMigration.MigrationState.NotAllow){
                ScreenIndicator.End();
                genericDialog.Open(TitleControl.dialog_ok, Text.Get("TITLE_ERRORMIGRATIONMARKET"), Text.Get("GENERICDIALOG_OK"));
                while(genericDialog.isOpen){
                    yield return null;
                }
                goto while_migrationdecide;
            }
            
            // A fresh Player with this login's id and the name field; the load below fills it
            // through RollbackPlayerData.
            Player npl = new Player();
            npl.player_id = App.loginPlayer.player_id;
            npl.name = make_player_name;
            npl.ResetStartedParam();
            
            App.currentPlayer = npl;
while_load_migration:
            ScreenIndicator.Begin();
            
            ServerLoad sl = GetComponent<ServerLoad>();
            
            // Loads the old account's data using the id returned by the Begin request.
            sl.StartComm(migr.original_player_id, true);
            
            while(!sl.isDone){
                yield return null;
            }
            if (sl.error != null){
                ScreenIndicator.End();
                genericDialog.Open(TitleControl.dialog_yesno, Text.Get("TITLE_ERROR_COMM_FAIL"), Text.Get("GENERICDIALOG_RETRY_RETRY"), Text.Get("GENERICDIALOG_RETRY_CANCEL"));
                while(genericDialog.isOpen){
                    yield return null;
                }
                if (genericDialog.lastButton == 0){
                    goto while_load_migration;
                }
                goto while_migrationdecide;
            }
            // A false result from RollbackPlayerData is handled like a comm failure: Retry repeats
            // the load and Cancel returns to code entry.
            if (sl.RollbackPlayerData(App.currentPlayer, App.unlock, App.statistics) == false){
                genericDialog.Open(TitleControl.dialog_yesno, Text.Get("TITLE_ERROR_COMM_FAIL"), Text.Get("GENERICDIALOG_RETRY_RETRY"), Text.Get("GENERICDIALOG_RETRY_CANCEL"));
                while(genericDialog.isOpen){
                    yield return null;
                }
                if (genericDialog.lastButton == 0){
                    goto while_load_migration;
                }
                goto while_migrationdecide;
            }
            // The player id is set back to this login's id after the rollback, so the saved data
            // is tied to the current login.
            App.currentPlayer.player_id = App.loginPlayer.player_id;

            SaveData.Save();
            
// Confirm request after the local save; on error it shows an OK dialog and loops until the request
// succeeds.
while_migration_confirm:
            migr.StartComm(ServerMigration.ModeType.Confirm, make_migrationcode);
            while(!migr.isDone){
                yield return null;
            }
            if (migr.error != null){
                ScreenIndicator.End();
                genericDialog.Open(TitleControl.dialog_ok, Text.Get("TITLE_ERROR_COMM_FAIL"), Text.Get("GENERICDIALOG_OK"));
                while(genericDialog.isOpen){
                    yield return null;
                }
                goto while_migration_confirm;
            }
            ScreenIndicator.End();
        }

        
        // Both the name path and the migration path reach this point to upload the new player
        // data.
        pmStart.Dismiss();

// Upload retry loop: Yes sends the save again and No goes back to name entry.
while_charactermake:
        ScreenIndicator.Begin();

        yield return null;

        ServerSave save = GetComponent<ServerSave>();
        
        save.StartComm();
        while(!save.isDone){
            yield return null;
        }
        yield return null;        
        
        if (save.error != null){
            ScreenIndicator.End();

            genericDialog.Open(TitleControl.dialog_yesno, Text.Get("TITLE_ERROR_COMM_FAIL"), Text.Get("GENERICDIALOG_YN_YES"), Text.Get("GENERICDIALOG_YN_NO"));
            while(genericDialog.isOpen){
                yield return null;
            }
            if (genericDialog.lastButton == 0){
                goto while_charactermake;
            }
            goto while_kbdmake;
        }
        
        ScreenIndicator.End();
}
            
    }
    
    /// <summary>
    /// Accepts a name only if it is non-null, contains no surrogate pairs, is 1 to
    /// INPUT_PLAYERNAME_MAX characters long, has no control codes and passes the MasterNGWord
    /// check. Example: "ab cd" is uppercased and its half-width and full-width spaces are removed,
    /// giving "ABCD" before the word check, so spacing cannot split a listed word.
    /// </summary>
    private bool checkName(string chrn)
    {
        if (chrn == null){
            return false;
        }
        
        // Surrogate pairs encode characters outside the Basic Multilingual Plane, such as many
        // emoji; they are rejected before the length check counts UTF-16 units.
        for(int i=0; i<chrn.Length; i++){
            if (char.IsSurrogatePair(chrn, i)){
                return false;
            }
        }
        
        if (chrn.Length > App.INPUT_PLAYERNAME_MAX || chrn.Length <= 0){
            return false;
        }
        
        if (MasterNGWord.IsControllCode(chrn)){
            return false;
        }
        
        System.Text.StringBuilder sb = new StringBuilder(chrn.ToUpperInvariant());
        
        sb.Replace("\x0020", string.Empty);
        sb.Replace("\u3000", string.Empty);
        
        // Any non-empty result from CheckInputString rejects the name.
        if (MasterNGWord.CheckInputString(sb.ToString()) != string.Empty){
            return false;
        }
        
        return true;
    }
    
    /// <summary>
    /// Same null, surrogate, empty and control-code checks as checkName, but with no length limit
    /// and no word filter; the server checks the code itself during migration.
    /// </summary>
    private bool checkMigrationCode(string chrn)
    {
        if (chrn == null){
            return false;
        }
        
        for(int i=0; i<chrn.Length; i++){
            if (char.IsSurrogatePair(chrn, i)){
                return false;
            }
        }
        
        if (chrn.Length <= 0){
            return false;
        }
        
        if (MasterNGWord.IsControllCode(chrn)){
            return false;
        }
        
        return true;
    }
    
    void OnEnable()
    {
    }
    
    void OnDisable()
    {
    }

    /// <summary>
    /// Stores the device token that event_btnPlay uploads; on failure the id is cleared, and with a
    /// null id no token is sent.
    /// </summary>
    private void ios_remoteRegistrationSucceeded(string deviceToken)
    {
        App.remoteNotificationID = deviceToken;
    }
    
    private void ios_remoteRegistrationFailed(string error)
    {
        App.remoteNotificationID = null;
    }

    //====
    
    private void remotenotificaion_regist()
    {
        // Registration is requested only when the notification manager exists in the scene;
        // event_btnPlay reads its result later.
        GCMManager gcmm = GCMManager.GetObjectInScene();
        if (gcmm != null){
            gcmm.Register();
        }
    }
    
    //=====
    
    private IEnumerator process_postcheck()
    {
        // Fetches the mailbox, deletes invalid posts on the server, grants new items to the
        // current player, then deletes the processed posts and shows one dialog per granted item.
        // The list request repeats after an OK dialog until it succeeds.
        ServerGetPostItemlist pil = GetComponent<ServerGetPostItemlist>();
        
while_getpostitemlist:        
        
        ScreenIndicator.Begin();
        pil.StartComm();
        while(!pil.isDone){
            yield return null;
        }
        if (pil.error != null){
            ScreenIndicator.End();
            
            genericDialog.Open(TitleControl.dialog_ok, Text.Get("TITLE_ERROR_REQUIRE_NETWORK"), Text.Get("GENERICDIALOG_OK"));
            while(genericDialog.isOpen){
                yield return null;
            }
            goto while_getpostitemlist;
        }
        
        List<PostDataMessage> listPost = new List<PostDataMessage>();
        List<PostDataMessage> listInvalid = new List<PostDataMessage>();
        
        Player     pl = App.currentPlayer;
        LoginPlayer lp = App.loginPlayer;
        
        ServerDelPostItem sdpi = GetComponent<ServerDelPostItem>();
        
        // A non-zero result from GetPostData ends the step before anything is granted.
        if (pil.GetPostData(listPost, listInvalid) != 0){
            yield break;
        }
        
        int i;
        PostDataMessage pdm;
        
        // Invalid posts are deleted one after another; errors from these deletes are not checked.
        if (listInvalid.Count > 0){
            for(i=0; i<listInvalid.Count; i++){
                pdm = listInvalid[i];
                sdpi.StartComm(pdm.post_item_id);
                while(!sdpi.isDone){
                    yield return null;
                }
            }
        }
        
        if (listPost.Count <= 0){
            yield break;
        }
        
        // Counted before filtering, so posts with no items or already in the history still count.
        countPostItem = listPost.Count;
        
        List<PostItemInfo> getItems = new List<PostItemInfo>();
        
        for(i=0; i<listPost.Count; i++)
        {
            pdm = listPost[i];
            if (pdm.item_id == null){
                continue;
            }
            // postitem_history holds posts that were granted but whose server delete has not yet
            // succeeded; a post found here was granted before and is skipped.
            if (lp.postitem_history.Contains(pdm.post_item_id)){
                continue;
            }
            
            // item_id and item_num are parallel arrays indexed by u; unknown item ids are skipped.
            for(int u=0; u<pdm.item_id.Length; u++){
                MasterItem mi = MasterItem.Get(pdm.item_id[u]);
                if (mi == null){
                    continue;
                }
                
                PostItemInfo postitem = new PostItemInfo();
                postitem.item = mi;                
                postitem.messageType = pdm.msgType;
                postitem.message = null;
                // A post with its own text is shown as a system message, whatever type it arrived
                // with.
                if (!string.IsNullOrEmpty(pdm.textMessage)){
                    postitem.messageType = PostDataMessage.MessageType.SYSTEM_MSG;
                    postitem.message = pdm.textMessage;
                }

                switch(mi.type)
                {
                    case ItemType.SOFTCURRENCY:
                        getItems.Add(postitem);

                        // The amount is special_power times the count. Example: special_power 100
                        // with item_num 3 adds 300 soft currency.
                        pl.IncreaseMoney((int)mi.special_power * pdm.item_num[u], 0);
                        break;
                    
                    case ItemType.HARDCURRENCY:
                        getItems.Add(postitem);

                        pl.IncreaseMoney(0, (int)mi.special_power * pdm.item_num[u]);
                        break;
                    
                    case ItemType.ENERGY:
                        getItems.Add(postitem);

                        pl.IncreaseEnergy((int)mi.special_power * pdm.item_num[u]);
                        break;
                    
                    case ItemType.EXPERIENCE:
                        getItems.Add(postitem);

                        // Cast to long before multiplying, so experience uses 64-bit arithmetic
                        // unlike the int currency and energy cases.
                        pl.IncreaseExp((long)mi.special_power * pdm.item_num[u]);
                        break;
                    
                    // MISC items add no amount; three special powers set unlock flags, and the
                    // others only produce the dialog.
                    case ItemType.MISC:
                        getItems.Add(postitem);
                        
                        {
                            switch(mi.special){
                                case MasterItem.SpecialPower.Unlock_CharacterInviteNinja:
                                    App.unlock.SetRaw("UNLOCK_PLAYER_INVITENINJA", 1);
                                    break;
                                case MasterItem.SpecialPower.Unlock_CharacterHimeBC:
                                    App.unlock.SetRaw("UNLOCK_PLAYER_HIMEBC", 1);
                                    break;
                                case MasterItem.SpecialPower.Unlock_CharacterWomenArcher:
                                    App.unlock.SetRaw("UNLOCK_PLAYER_WOMENARCHER", 1);
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                }
            }
            
            // Recorded even when none of the post's item ids were known, so the post is not
            // processed again.
            lp.postitem_history.Add(pdm.post_item_id);
        }
        
        // Grants and history are saved before any delete request, so if deletion never happens the
        // history still prevents a second grant.
        SaveData.Save();

        // Deletes every post in the list, including ones skipped above; a history entry is removed
        // only after its delete succeeds, so a failed delete keeps blocking a regrant.
        for(i=0; i<listPost.Count; i++){
            pdm = listPost[i];
            sdpi.StartComm(pdm.post_item_id);
            while(!sdpi.isDone){
                yield return null;
            }
            if (sdpi.error == null){
                lp.postitem_history.Remove(pdm.post_item_id);
            }
        }
        
        SaveData.Save();
        
        // Dialogs come after both saves, one per granted item rather than one per post.
        if (getItems.Count > 0){
            ScreenIndicator.End();
            for(i=0; i<getItems.Count; i++){
                PostItemInfo postitem = getItems[i];

                string msg = string.Empty;
                string txtmsg;
                
                if (!string.IsNullOrEmpty(postitem.message)){
                    txtmsg = postitem.message;
                }else{
                    txtmsg = string.Empty;
                }

                // Invitation posts use their own template with any attached text; other posts use
                // the system template, with or without a message.
                if (postitem.messageType == PostDataMessage.MessageType.INVITATION){
                    msg = string.Format(Text.Get("POST_INVITEITEM"), Text.Get(postitem.item.name), Text.Get(postitem.item.description), txtmsg);
                }else if (!string.IsNullOrEmpty(postitem.message)){
                    msg = string.Format(Text.Get("POST_SYSTEMITEM_WITHMESSAGE"), Text.Get(postitem.item.name), Text.Get(postitem.item.description), postitem.message);
                }else{
                    msg = string.Format(Text.Get("POST_SYSTEMITEM"), Text.Get(postitem.item.name), Text.Get(postitem.item.description), string.Empty);
                }
                genericDialog.Open(TitleControl.dialog_ok, msg);
                while (genericDialog.isOpen){
                    yield return null;
                }
            }
        }
    }
    
    
    /// <summary>
    /// Escape, which Unity also raises for the Android back button, quits the app only while
    /// is_enable_backexit is true.
    /// </summary>
    void Update() 
    {
        if (is_enable_backexit && Input.GetKeyDown(KeyCode.Escape)){
            Application.Quit();
        }
    }
    
    //======
    
    private void dismissImmidiate(UIPanel panel)
    {
        // Ends the dismiss transition right away, so the panel disappears without animating.
        panel.Dismiss();
        panel.GetTransition((int)UIPanelManager.SHOW_MODE.DismissForward).End();
    }

    /// <summary>
    /// Shows the invite panel when the invitation system is on and the player has reached
    /// INVITATION_BEGINSTAGE, and hides it immediately otherwise; it does nothing while
    /// currentPlayer or unlock is null.
    /// </summary>
    private void viewInviteButton()
    {
        if (App.currentPlayer == null || App.unlock == null){
            return;
        }
        if (App.INVITATION_SYSTEM && App.currentPlayer.stageProgress >= App.INVITATION_BEGINSTAGE){
            pnInvite.BringIn();
        } else {
            dismissImmidiate(pnInvite);
        }
    }

    /// <summary>
    /// Returns to the title panel; called by the credit back button, by scene_proc and by the
    /// event_btnPlay paths that go back to the title.
    /// </summary>
    private void viewTitleBack()
    {
        pmStart.BringIn("TitleBack", UIPanelManager.MENU_DIRECTION.Forwards);
        
        viewInviteButton();
        
        // Hides buttons by btnFlagArray index according to market type; the final branch hides
        // only Login.
        if (App.marketType == MarketType.PLAYPHONEVERIZON){
            btnFlagArray[(int)ButtonFlagIndex.Web].SetActive(false);
            btnFlagArray[(int)ButtonFlagIndex.More].SetActive(false);
        }else if (App.marketType == MarketType.SAMSUNGAPPS){
            btnFlagArray[(int)ButtonFlagIndex.Login].SetActive(false);
            btnFlagArray[(int)ButtonFlagIndex.More].SetActive(false);
        }else if (App.marketType == MarketType.WINDOWSSTORE){
            btnFlagArray[(int)ButtonFlagIndex.Login].SetActive(false);
            btnFlagArray[(int)ButtonFlagIndex.More].SetActive(false);
        }else{
            btnFlagArray[(int)ButtonFlagIndex.Login].SetActive(false);
        }
        
        socialplatform_softwareshow();
        
        is_enable_backexit = true;
    }
    
    /// <summary>
    /// Start-up sequence: hide the panels, start the title music, wait for the background, restore
    /// the camera, register for notifications and show the title. When a market user id was saved,
    /// it logs in to the social platform, and only then unlocks the buttons.
    /// </summary>
    private IEnumerator scene_proc()
    {
        // Waiting one frame lets the other objects in the scene finish their own Start calls
        // first.
        yield return null;

        pmStart.DismissImmediate();
        
        dismissImmidiate(pnInvite);
        
        if (bgm != null){
            bgm.Load((int)BGMIndex.BGM_TITLE, false, true);
        }
        
        while(back2d.isDone == false){
            yield return null;
        }
        
        yield return null;
        
        camera2d.cullingMask = camlayer;
        
        remotenotificaion_regist();
        
        viewTitleBack();
        
        
        if (string.IsNullOrEmpty(App.loginPlayer.marketUserID) == false){
            // Silent login without the dashboard; the buttons stay locked until it ends.
            yield return StartCoroutine(socialplatform_login(false));
        }
        
        ButtonManager.Unlock(BUTTON_GROUPINDEX);

        is_enable_backexit = true;
    }
    
    /// <summary>
    /// Stores the notification channel uri when registration returns one; an empty uri leaves any
    /// previous id in place.
    /// </summary>
    void windowsstore_wns_registration(string uri, DateTimeOffset date, string errormessage)
    {
        if (string.IsNullOrEmpty(uri)){
            //Error Information ... Nop.
        }else{
            App.remoteNotificationID= uri;
        }
    }
    

    /// <summary>
    /// Handles the title buttons by name. Each branch first returns if is_view_bead is true. Start,
    /// Credit, Invite and Social turn off Escape-to-quit while their screen or flow is active. Most
    /// paths end by closing the advert view, but the More branch returns before that on two of its
    /// paths.
    /// </summary>
    void titleflow(string uiname, int groupIndex, ButtonFlowBase ui)
    {
        
        if (uiname == "btnStart"){

            if (is_view_bead){
                return;
            }
            
            // Start hides the title and invite panels before event_btnPlay runs; failure paths in
            // that coroutine bring the title back with viewTitleBack.
            is_enable_backexit = false;
            pmStart.Dismiss();
            pnInvite.Dismiss();
            
            StartCoroutine(event_btnPlay());
            
        }else if (uiname == "btnWeb"){
            
            if (is_view_bead){
                return;
            }
            
            if (App.publisherType == PublisherType.WAKUWAKU){
                App.OpenURLWithUserInfo("URL_TITLE_WEBSITE_WAKUWAKU", null);
            }else{
                App.OpenURLWithUserInfo("URL_TITLE_WEBSITE", null);
            }
                    
        }else if (uiname == "btnLogin"){
            
            if (is_view_bead){
                return;
            }
            
            // Nothing happens if the social bridge is missing from the scene.
            SocialPlatformSDKBridge social = SocialPlatformSDKBridge.GetObjectInScene();
            if (social != null){
                
                AppGoogleAnalytics.SendEvent("タイトル", "ゲームソーシャル", "表示", 0);
                
                social.Login();
            }
            
        }else if (uiname == "btnMore"){
            
            if (is_view_bead){
                return;
            }
            
            // One market type opens a platform dashboard and returns; for the others, the country
            // code chooses between the promotion view and a market URL.
            if (App.marketType == MarketType.PLAYPHONEVERIZON)
            {				
                AppPlayPhone playphone = AppPlayPhone.GetObjectInScene();
                if (playphone != null){
    						
    				AppGoogleAnalytics.SendEvent("タイトル", "more", "PlayPhone", 0);
    				                
                    playphone.ShowDashboard(AppPlayPhone.DashboardType.GAMES);
                }
                return;

            }else{
                
                string country = App.country3166;
                
                if (LocaleSettings.appPromoSupport.Contains(country)){
                    
                    AppGoogleAnalytics.SendEvent("タイトル", "more", "アプリプロモーション", 0);
                    
                    AMoAd.Open();
                    return;
                    
                }else{
                    // Example: a subMarketType whose value is 2 reads the text key
                    // URL_RECOMMEND_MARKETDOWNLOAD_2 and opens it as a URL.
                    string format_url = Text.Get("URL_RECOMMEND_MARKETDOWNLOAD_" + (int)App.subMarketType);
                    Application.OpenURL(format_url);
                }
            }
            
        }else if (uiname == "btnCredit"){
            
            if (is_view_bead){
                return;
            }
            
            is_enable_backexit = false;
            
            pnInvite.Dismiss();
            
            // Credit keeps Escape disabled until btnRetCredit calls viewTitleBack, which enables
            // it again.
            pmStart.BringIn("Credit");
            
            AppGoogleAnalytics.SendEvent("タイトル", "credit", string.Empty, 0);
            
        }else if (uiname == "btnRetCredit"){
            
            if (is_view_bead){
                return;
            }

            viewTitleBack();
            
        }else if (uiname == "btnInvite"){
            
            if (is_view_bead){
                return;
            }
            
            is_enable_backexit = false;
            
            StartCoroutine(event_btnInvite());
            AppGoogleAnalytics.SendEvent("タイトル", "invite", string.Empty, 0);
            
        }else if (uiname == "btnSocial"){
            
            if (is_view_bead){
                return;
            }
            
            is_enable_backexit = false;
            
            StartCoroutine(socialplatform_login(true));
        }
        AdvertiseView.End();
    }
    
    /// <summary>
    /// Makes sure a MAC address is stored, asks the server for an invite id and opens the invite
    /// page with it. Each exit unlocks the button group and turns Escape-to-quit back on.
    /// </summary>
    private IEnumerator event_btnInvite()
    {
        ButtonManager.Lock(BUTTON_GROUPINDEX);
        
        // The placeholder that event_btnPlay writes when no address was read counts as missing
        // here too, so a real address is read.
        if(string.IsNullOrEmpty(App.loginPlayer.macaddress) || App.loginPlayer.macaddress == "00-00-00-00-00-00"){
            
while_get_macaddress:            
            MACAddress mac = new MACAddress();
            yield return null;
            
            // On a read failure, Retry repeats the read and Cancel leaves the flow.
            App.mac_address = mac.GetMacAddress();
            if (string.IsNullOrEmpty(App.mac_address)){
                genericDialog.Open(dialog_yesno, Text.Get("INVITE_DIALOG_ERROR_MACADDR"), Text.Get("GENERICDIALOG_RETRY_RETRY"), Text.Get("GENERICDIALOG_RETRY_CANCEL"));
                while(genericDialog.isOpen){
                    yield return null;
                }
                if (genericDialog.lastButton == 0){
                    yield return null;
                    goto while_get_macaddress;
                }
                ButtonManager.Unlock(BUTTON_GROUPINDEX);
                is_enable_backexit = true;
                yield break;
            }
            
            App.loginPlayer.macaddress = App.mac_address;
            
            SaveData.Save();
            genericDialog.Open(dialog_ok, Text.Get("INVITE_DIALOG_ERROR_AUTHMACADDR"), Text.Get("GENERICDIALOG_OK"));
            while(genericDialog.isOpen){
                yield return null;
            }
        }
        
        ScreenIndicator.Begin();

        ServerGetInviteID sinv = GetComponent<ServerGetInviteID>();
        // The server looks up the invite id by the stored address.
        sinv.StartComm(App.loginPlayer.macaddress);
        while(!sinv.isDone){
            yield return null;
        }
        
        ScreenIndicator.End();
        
        if (sinv.error != null){
            genericDialog.Open(dialog_ok, Text.Get("INVITE_DIALOG_ERROR_INVALID"));
            while(genericDialog.isOpen){
                yield return null;
            }
            ButtonManager.Unlock(BUTTON_GROUPINDEX);
            is_enable_backexit = true;
            yield break;
        }

        // The secret id returned by the server is passed into the invite URL.
        App.OpenURLWithUserInfo("URL_INVITE_TOP", sinv.secret_id);
        yield return new WaitForSeconds(0.3f);
        ButtonManager.Unlock(BUTTON_GROUPINDEX);
        is_enable_backexit = true;
        
    }
    
    /// <summary>
    /// Main flow started by btnStart, ending in the Menu scene on success; the failure paths show a
    /// dialog and call viewTitleBack. Registration supplies the player id that character making and
    /// the server load use. The server time read later drives energy recovery and the news filter.
    /// </summary>
    private IEnumerator event_btnPlay()
    {
        LoginPlayer lgp = App.loginPlayer;
        
        AppGoogleAnalytics.SendEvent("タイトル", "start", string.Empty, 0);
        
        string key_firststart = "versionfirststart_20131126a";
        if (PlayerPrefs.GetInt(key_firststart, 0) == 0){
            AppGoogleAnalytics.SendEvent("タイトル", "初回start", string.Empty, 0);
            PlayerPrefs.SetInt(key_firststart, 1);
            PlayerPrefs.Save();
        }
        
        // When the local save failed to load, Yes returns to the title and No replaces the player,
        // unlock and statistics with empty records and continues.
        if (AppInitialize.saveLoadResult == SaveData.LoadResult.ERROR){
            genericDialog.Open(TitleControl.dialog_yesno, Text.Get("TITLE_SAVEDATALOAD_WARNING"), Text.Get("GENERICDIALOG_YN_YES"), Text.Get("GENERICDIALOG_YN_NO"));
            while(genericDialog.isOpen){
                yield return null;
            }
            if (genericDialog.lastButton == 0){
                yield return null;
                viewTitleBack();
                yield break;
            }
            
            App.currentPlayer = new Player();
            App.unlock = new UnlockRecord();
            App.statistics = new Statistics();
            AppInitialize.saveLoadResult = SaveData.LoadResult.SUCCESS;
        }
    
        is_charactermake = false;

        Player pl = App.currentPlayer;
        // A missing id or name means a character has to be made further down.
        if (pl.player_id == null || pl.player_id.Length <= 0 ||
            pl.name == null || pl.name.Length <= 0){
            is_charactermake = true;
        }
        
        ServerComm.ResetProtocolVersionCheck();
        yield return null;
        
        // Device ids and advertising ids are refreshed onto loginPlayer before any server call in
        // this flow reads them.
        DevicePersonalID.Update();
        
        lgp.IMEI = DevicePersonalID.IMEI;
        lgp.ICCID = DevicePersonalID.ICCID;
        lgp.IMSI = DevicePersonalID.IMSI;
        lgp.AndroidID = DevicePersonalID.AndroidID;
        lgp.AndroidDeviceSerialNo = DevicePersonalID.AndroidDeviceSerialNo;

        AdvertiseView adv = AdvertiseView.GetObjectInScene();
        if (adv != null){
            lgp.AdmobAdvertiseID = adv.GetGooglePlayAdvertiseID();
            lgp.iOSAdvertiseID = adv.GetiOSAdvertiseID();
            lgp.MicrosoftAdvertiseID = adv.GetMicrosoftAdvertiseID();
        }
        
        // No player id yet, so this device is registered with the server.
        if (lgp.player_id == null || lgp.player_id.Length <= 0){
            
            App.uuid = UUIDBinding.CreateRandomUUID();//uuid取得.
            
            if (string.IsNullOrEmpty(App.mac_address) && string.IsNullOrEmpty(App.uuid)){
                genericDialog.Open(TitleControl.dialog_ok, Text.Get("TITLE_ERROR_MACADDRESS"), Text.Get("GENERICDIALOG_OK"));
                while(genericDialog.isOpen){
                    yield return null;
                }
                viewTitleBack();
                yield break;
            }
            
            // After the check above at least one value is real; the missing one is sent as a
            // placeholder.
            if (string.IsNullOrEmpty(App.mac_address)){
                App.mac_address = "00-00-00-00-00-00";
            }
            
            if (string.IsNullOrEmpty(App.uuid)){
                App.uuid = "00000000000000000000000000000000";
            }
            
while_userregister:
            ScreenIndicator.Begin();
            
            ServerRegistUser sru = GetComponent<ServerRegistUser>();
            
            sru.StartComm(
                App.mac_address, App.uuid,
                App.loginPlayer.codeLanguage, App.loginPlayer.codeRegion,
                App.loginPlayer.timezoneOffset, App.runType, App.subMarketType
            );
            while(!sru.isDone){
                yield return null;
            }
            
            ScreenIndicator.End();
            
            // Maintenance mode is checked before the error, so a maintenance reply goes back to
            // the title without offering a retry.
            if (App.is_maintenanceMode){
                genericDialog.Open(TitleControl.dialog_ok, Text.Get("TITLE_WARNING_MAINTENANCE"), Text.Get("GENERICDIALOG_OK"));
                while(genericDialog.isOpen){
                    yield return null;
                }
                viewTitleBack();
                yield break;
            }
            
            if (sru.error != null){
                genericDialog.Open(TitleControl.dialog_yesno, Text.Get("TITLE_ERROR_REGISTER"), Text.Get("GENERICDIALOG_RETRY_RETRY"), Text.Get("GENERICDIALOG_RETRY_CANCEL"));
                while(genericDialog.isOpen){
                    yield return null;
                }
                if (genericDialog.lastButton == 0){
                    yield return null;
                    goto while_userregister;
                }
                viewTitleBack();
                yield break;
            }
            
            string pid;
            string sid;
            string seqid;
            
            // A reply that cannot be parsed into player, session and sequence ids is handled like
            // a failed request.
            if (sru.ParseParameter(out pid, out sid, out seqid) == false){
                genericDialog.Open(TitleControl.dialog_yesno, Text.Get("TITLE_ERROR_REGISTER"), Text.Get("GENERICDIALOG_YN_YES"), Text.Get("GENERICDIALOG_YN_NO"));
                while(genericDialog.isOpen){
                    yield return null;
                }
                if (genericDialog.lastButton == 0){
                    yield return null;
                    goto while_userregister;
                }
                viewTitleBack();
                yield break;
            }
            
            // The new ids are stored and saved locally before the migration-id request.
            lgp.player_id = pid;
            lgp.session_id = sid;
            lgp.sequence_id = seqid;
    
            lgp.macaddress = App.mac_address;
            lgp.uuid = App.uuid;

            GameTimeStatisticsManager.CommitTimeStamp();
            
            SaveData.Save();
            
    
            
            // The migration-id request is awaited, but its result is not checked here; the flow
            // continues either way.
            ServerGetMigrationID gmid = GetComponent<ServerGetMigrationID>();
            
            gmid.StartComm();
            while(!gmid.isDone){
                yield return null;
            }
    
        }
        
        // When no sequence id is stored, the server is asked for one; on error the field is left
        // as it was, and a successful empty reply stores an empty string.
        if (string.IsNullOrEmpty(lgp.sequence_id)){
            ServerGetPersonalID sgpid = GetComponent<ServerGetPersonalID>();
            sgpid.StartComm(lgp.player_id);
            while(!sgpid.isDone){
                yield return null;
            }
            if (sgpid.error == null){
                if (string.IsNullOrEmpty(sgpid.sequence_id) == false){
                    lgp.sequence_id = sgpid.sequence_id;
                }else{
                    lgp.sequence_id = string.Empty;
                }
            }
        }
        
        
        // The name-word list is loaded only around character making, where checkName uses it; a
        // load error is logged and making continues.
        if (is_charactermake){
            
            string path_ngword = ABPath.MasterLanguage("NGWord", App.loginPlayer.codeLanguage, App.loginPlayer.codeRegion);
            if (MasterNGWord.Initialize(path_ngword) != 0){
                UnityEngine.Debug.LogError("LoadError: " + path_ngword);
            }
            
            yield return StartCoroutine(process_charactermake());
            
            // The step in didregist_eeline runs only for a newly made character and only when
            // App.EELINE_ENABLE is set.
            if (App.EELINE_ENABLE){
                yield return StartCoroutine(didregist_eeline());
            }
        
            MasterNGWord.Release();
        }
        
while_serverload:
        ScreenIndicator.Begin();
        yield return null;
        ServerLoad sl = GetComponent<ServerLoad>();
        // The first load passes false, and its data go into a throwaway Player that is only
        // checked for flags; a second load with true is made only when isRollback is set.
        sl.StartComm(App.currentPlayer.player_id, false);
        while(!sl.isDone){
            yield return null;
        }
        yield return null;

        if (App.is_maintenanceMode){
            ScreenIndicator.End();
            genericDialog.Open(TitleControl.dialog_ok, Text.Get("TITLE_WARNING_MAINTENANCE"), Text.Get("GENERICDIALOG_OK"));
            while(genericDialog.isOpen){
                yield return null;
            }
            viewTitleBack();
            yield break;
        }
        
        if (sl.error == null){
            Player rpl = new Player();
        
            sl.RollbackPlayerData(rpl, null, null);
            // A null id in the server copy skips the ban, delete and rollback checks.
            if (rpl.player_id == null){
                //OUT ... BEGIN_GAME
            }else{
                // A banned or deleted account sees its message, waits a second and goes back to
                // the title.
                if (rpl.isBan || rpl.isDelete){
                    ScreenIndicator.End();

                    string msg;
                    if (rpl != null && rpl.isBan){
                        msg = Text.Get("TITLE_ERROR_ISBAN");
                    }else{
                        msg = Text.Get("TITLE_ERROR_ISDELETE");
                    }
                    genericDialog.Open(TitleControl.dialog_ok, msg, Text.Get("GENERICDIALOG_OK"));
                    while(genericDialog.isOpen){
                        yield return null;
                    }
                    
                    yield return new WaitForSeconds(1.0f);
                    
                    viewTitleBack();
                    yield break;
                }
                
                // Rollback: reload with true, fill the current records from the result, save
                // locally, tell the user, then upload, repeating the upload until it succeeds.
                if (rpl.isRollback){
                    sl.StartComm(App.currentPlayer.player_id, true);
                    while(!sl.isDone){
                        yield return null;
                    }
                    if (sl.error != null){
                        genericDialog.Open(TitleControl.dialog_yesno, Text.Get("TITLE_ERROR_COMM_FAIL"), Text.Get("GENERICDIALOG_RETRY_RETRY"), Text.Get("GENERICDIALOG_RETRY_CANCEL"));
                        while(genericDialog.isOpen){
                            yield return null;
                        }
                        if (genericDialog.lastButton == 0){
                            goto while_serverload;
                        }
                        viewTitleBack();
                        yield break;
                    }
                    ScreenIndicator.End();
                    
                    if (sl.RollbackPlayerData(App.currentPlayer, App.unlock, App.statistics) == false){
                        genericDialog.Open(TitleControl.dialog_ok, Text.Get("TITLE_ERROR_ISROLLBACK"), Text.Get("GENERICDIALOG_OK"));
                        while(genericDialog.isOpen){
                            yield return null;
                        }
                        genericDialog.Open(TitleControl.dialog_yesno, Text.Get("TITLE_ERROR_COMM_FAIL"), Text.Get("GENERICDIALOG_RETRY_RETRY"), Text.Get("GENERICDIALOG_RETRY_CANCEL"));
                        while(genericDialog.isOpen){
                            yield return null;
                        }
                        if (genericDialog.lastButton == 0){
                            goto while_serverload;
                        }
                        viewTitleBack();
                        yield break;
                    }
                    
                    SaveData.Save();
                    
                    genericDialog.Open(TitleControl.dialog_ok, Text.Get("TITLE_ERROR_ISROLLBACK"), Text.Get("GENERICDIALOG_OK"));
                    while(genericDialog.isOpen){
                        yield return null;
                    }

// Upload retry after rollback; an OK dialog is shown and the save is sent again until it succeeds.
while_rollbacksave:
                    ScreenIndicator.Begin();
            
                    ServerSave save = GetComponent<ServerSave>();
                    save.StartComm(true, false, false, true);
                    while(!save.isDone){
                        yield return null;
                    }
                    
                    if (save.error != null){
                        ScreenIndicator.End();
                        genericDialog.Open(TitleControl.dialog_ok, Text.Get("TITLE_ERROR_REQUIRE_NETWORK"), Text.Get("GENERICDIALOG_OK"));
                        while(genericDialog.isOpen){
                            yield return null;
                        }
                        goto while_rollbacksave;
                    }
                }
            }
        }else if (App.is_versionNoneMatch){
            
            ScreenIndicator.End();
            
            genericDialog.Open(TitleControl.dialog_ok, Text.Get("STARTUP_REQUIRE_APPVERSIONUP"), Text.Get("STARTUP_REQUIRE_APPVERSIONUP_OK"));
            while(genericDialog.isOpen){
                yield return null;
            }
            
            yield return null;
            
            // Sends the user to the store page for this sub-market, then returns to the title.
            App.OpenURLWithUserInfo("URL_MARKETDOWNLOAD_" + (int)App.subMarketType, null);
            
            yield return new WaitForSeconds(1.0f);
            
            viewTitleBack();
            yield break;
        }
        
        
// Server time loop: on error it shows an OK dialog and asks again until a time arrives.
while_serversrvtime:
        ServerSrvTime srv = GetComponent<ServerSrvTime>();
        srv.StartComm();
        while(!srv.isDone){
            yield return null;
        }
        if (srv.error != null){
            ScreenIndicator.End();
            genericDialog.Open(TitleControl.dialog_ok, Text.Get("TITLE_ERROR_REQUIRE_NETWORK"), Text.Get("GENERICDIALOG_OK"));
            while(genericDialog.isOpen){
                yield return null;
            }
            ScreenIndicator.Begin();
            goto while_serversrvtime;
        }
        
        int tim;
        // Energy recovers against server time rather than device time.
        App.currentPlayer.RecoveryEnergy(srv.serverDateTimeUTC, true, out tim);
        
        DateTime srvtime = srv.serverDateTimeUTC;
       
        //バグ対応用の無理くりパッチ
        bool reupdate_enable = false;
       
        // While this PlayerPrefs flag is 0, the first stageProgress stage records are marked dirty
        // before the save below, and the flag is written after the save loop. Example: with
        // stageProgress 5, records 0 to 4 are marked.
        string reupdate_key = "reupdate_stagescore_v1_3_6";
        if (PlayerPrefs.GetInt(reupdate_key, 0) == 0){
            StageRecord[] recs = App.currentPlayer.stageRecord;
            for(int i=0; i<App.currentPlayer.stageProgress; i++){
                recs[i].isDirty = 1;
            }
            reupdate_enable = true;
        }
           
        bool retry;
        
        do{
            retry = false;
            yield return null;
            // Uploads the player data after rollback and the energy update.
            ServerSave save = GetComponent<ServerSave>();
	        save.StartComm();
	        while(!save.isDone){
	            yield return null;
	        }
	        yield return null;
	        
	        if (save.error != null){
	            ScreenIndicator.End();
	            genericDialog.Open(TitleControl.dialog_ok, Text.Get("TITLE_ERROR_REQUIRE_NETWORK"), Text.Get("GENERICDIALOG_OK"));
	            while(genericDialog.isOpen){
	                yield return null;
	            }
	            ScreenIndicator.Begin();
	            retry = false;
	        }else{
	            retry = false;
	        }
    	}while(retry);
        
        
        //日付修正バグ対応（無理くり？）
        if (reupdate_enable){
            // Written only after the save loop, so the stage records are marked during a start
            // that reaches this point.
            PlayerPrefs.SetInt(reupdate_key, 1);
            PlayerPrefs.Save();
        }

do{
    retry = false;
    yield return null;
    ServerSetPersonalID setid = GetComponent<ServerSetPersonalID>();
    setid.StartComm();
    while(!setid.isDone){
        yield return null;
    }
    yield return null;

    if (setid.error != null){
        ScreenIndicator.End();
        genericDialog.Open(TitleControl.dialog_ok, Text.Get("TITLE_ERROR_REQUIRE_NETWORK"), Text.Get("GENERICDIALOG_OK"));
        while(genericDialog.isOpen){
            yield return null;
        }
        ScreenIndicator.Begin();
        retry = false;
    }else{
        retry = false;
    }
}while(retry);

    // The notification manager's id is used only when registration finished without error and
    // returned an id.
    GCMManager gcmm = GCMManager.GetObjectInScene();
    if (gcmm != null && gcmm.error == null && gcmm.isDone && gcmm.registrationID != null){
        App.remoteNotificationID = gcmm.registrationID;//For Android.
    }

    // The token is uploaded only when one is known; the result of the upload is not checked.
    if (App.remoteNotificationID != null){
        ServerUpdateDeviceToken sdt = GetComponent<ServerUpdateDeviceToken>();
        sdt.StartComm_RegisterID(App.remoteNotificationID);
        while(!sdt.isDone){
            yield return null;
        }
    }
    
    
    
    // Completed achievements not yet uploaded are sent to the social platform when both the record
    // array and the bridge exist.
    AchievementRecord[] rec = App.unlock.AchievementRecord;
    if (rec != null){
        SocialPlatformSDKBridge social = SocialPlatformSDKBridge.GetObjectInScene();
        if (social != null){
            for(int i=0; i<rec.Length; i++)
            {
                // The uploaded flag is set only when the send returns true, so failed sends stay
                // pending.
                if (rec[i].complete && !rec[i].uploadSocialPlatform){
    
                    MasterTrophy mt = MasterTrophy.Get(rec[i].id);
                    if (mt != null){
                        if (social.SendAchievementUnlock(mt)){
                            rec[i].uploadSocialPlatform = true;
                            yield return null;
                        }
                    }
                }
            }
        }
    }
    
    // The counters are reset before the two steps that set them, and the reward-point check below
    // reads both.
    countPostItem = 0;
    yield return StartCoroutine(process_postcheck());
    
    countCampaignNews = 0;
    ScreenIndicator.Begin();
    // The indicator begun here is ended inside process_campaigninfo once news is ready, and ended
    // again afterwards for the paths where that step stopped early.
    yield return StartCoroutine(process_campaigninfo(srvtime));
    ScreenIndicator.End();
    
    
    if (App.TAPJOY_ENABLE){
        // Runs only for an existing player with no mail, no news and hard currency at or below the
        // threshold, and only when a random roll passes. Range(0, 100) returns 0 to 99, so a
        // percent of 10 passes 11 out of 100 rolls.
        if (countPostItem <= 0 &&
            countCampaignNews <= 0 &&
            App.currentPlayer.money.hardCurrency <= App.TAPJOY_EVENT_1_HARDCURRENCY &&
            is_charactermake == false &&
            UnityEngine.Random.Range(0, 100) <= App.TAPJOY_EVENT_1_PERCENT)
        {
            yield return StartCoroutine(tapjoyevent_send(App.TAPJOY_EVENTNAME_1, string.Empty));
        }
    }
    
    // Clears the background, waits, releases all backgrounds and then loads the Menu scene.
    back2d.SetBGIndex(-1);

    yield return null;
    yield return new WaitForSeconds(0.7f);
    Background2D.AllRelease();
    yield return null;
    
    Application.LoadLevel("Menu");
    }
    
    //=====================================================
    
    private void socialplatform_show()
    {
        SocialPlatformSDKBridge social = SocialPlatformSDKBridge.GetObjectInScene();
        if (social != null){
            social.ShowNativeIcon();
        }
    }
    
    private void socialplatform_softwareshow()
    {
        // The social button is shown for three market types and hidden for the rest.
        if (App.marketType == MarketType.APPSTORE || App.marketType == MarketType.GOOGLEPLAY || App.marketType == MarketType.AMAZONAPPSTORE){
            btnSocial.SetActive(true);
        }else{
            btnSocial.SetActive(false);
        }
    }
    
    private void socialplatform_dashboard()
    {
        SocialPlatformSDKBridge social = SocialPlatformSDKBridge.GetObjectInScene();
        if (social != null){
            social.Dashboard();
        }
    }
    
    /// <summary>
    /// Logs in to the social platform if needed and stores the user id on loginPlayer, also copying
    /// it into the id field for the current market. A missing bridge or native-icon mode ends at
    /// once. A failed login clears marketUserID and saves. Each exit turns Escape-to-quit back on,
    /// and viewdashboard opens the dashboard after a successful login.
    /// </summary>
    private IEnumerator socialplatform_login(bool viewdashboard)
    {
        SocialPlatformSDKBridge social = SocialPlatformSDKBridge.GetObjectInScene();
        if (social == null){
            is_enable_backexit = true;
            yield break;
        }
        
        if (social.isNativeIcon){
            is_enable_backexit = true;
            yield break;
        }

        if (social.isLogin == false){
            
            social.Login();
            
            while(social.isDone == false){
                yield return null;
            }
        }
            
        // Checked again after the login attempt, so a user who is already logged in skips the wait
        // and goes straight to storing the id.
        if (social.isLogin == false){
            GameTimeStatisticsManager.CommitTimeStamp();
            
            App.loginPlayer.marketUserID = string.Empty;
            SaveData.Save();

            is_enable_backexit = true;
            yield break;
        }

        App.loginPlayer.marketUserID = social.userID;
        // A null user id is stored as empty, which scene_proc's IsNullOrEmpty check treats as not
        // logged in.
        if (App.loginPlayer.marketUserID == null){
            App.loginPlayer.marketUserID = string.Empty;
        }
        
        if (App.marketType == MarketType.APPSTORE){//GameCenterは継承元マーケット問わず固定.
            App.loginPlayer.GameCenterID = App.loginPlayer.marketUserID;
        }else if(App.marketType == MarketType.GOOGLEPLAY){
            App.loginPlayer.GooglePlusID = App.loginPlayer.marketUserID;
        } else if(App.marketType == MarketType.AMAZONAPPSTORE) {
            App.loginPlayer.AmazonUserID = App.loginPlayer.marketUserID;
        }else if (App.IsPlayPhonePlatform){
            App.loginPlayer.PlayPhoneID = App.loginPlayer.marketUserID;
        }
        
       
        SaveData.Save();
        
        // The dashboard opens only for the Social button; the silent login from scene_proc passes
        // false.
        if (viewdashboard){
            social.Dashboard();
        }

        is_enable_backexit = true;
    }
    
    
    //=====================================================
    
    private IEnumerator tapjoyevent_send(string eventName, string val)
    {
        // Sends the event with buttons locked, then converts any earned reward points into hard
        // currency.
        ButtonManager.Lock(BUTTON_GROUPINDEX);
        tapjoy.SendEventTrack(eventName, val);
        while(tapjoy.isDone == false){
            yield return null;
        }
        if (tapjoy.error != null){
            ButtonManager.Unlock(BUTTON_GROUPINDEX);
        }
        
        ButtonManager.Unlock(BUTTON_GROUPINDEX);
        yield return StartCoroutine(tapjoy_rewardpointtohardcurrency("イベント", false, tapjoy));
    }
    
    private IEnumerator tapjoy_rewardpointtohardcurrency(string parentAd, bool isFullScreenAd, AppTapjoy tapjoy)
    {
        // Reads the reward-point balance, spends all of it, adds the same amount of hard currency,
        // records statistics by ad type, saves and logs the grant to the server. Currency is added
        // only after the spend succeeds, and the local save comes before the log request, which
        // repeats until it succeeds.
        ButtonManager.Lock(BUTTON_GROUPINDEX);
        
while_getpoint:
        ScreenIndicator.Begin();
        yield return null;
        
        // On error, Yes asks for the balance again and No leaves the flow with the buttons
        // unlocked.
        tapjoy.RefreshNowTapPoints();
        while(tapjoy.isDone == false){
            yield return null;
        }
        if (tapjoy.error != null){
            ScreenIndicator.End();
            genericDialog.Open(dialog_yesno, Text.Get("SHOP_ERROR_COMM_FAIL"));
            while(genericDialog.isOpen){
                yield return null;
            }
            if (genericDialog.lastButton == 0){
                goto while_getpoint;
            }
            ButtonManager.Unlock(BUTTON_GROUPINDEX);
            yield break;
        }
        // Example: a balance of 40 spends all 40 points and adds 40 hard currency; a balance of
        // zero or less ends the step with nothing changed.
        int point = tapjoy.TapPoint;
        
        if (point <= 0){
            ScreenIndicator.End();
            ButtonManager.Unlock(BUTTON_GROUPINDEX);
            yield break;
        }
        
        tapjoy.SpentTapPoints(point);
        while(tapjoy.isDone == false){
            yield return null;
        }
        // If the spend fails, no currency is added and the flow ends after an OK dialog.
        if (tapjoy.error != null){
            ScreenIndicator.End();
            genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_COMM_FAIL"));
            while(genericDialog.isOpen){
                yield return null;
            }
            ButtonManager.Unlock(BUTTON_GROUPINDEX);
            yield break;
        }
        
        
        App.currentPlayer.IncreaseMoney(0, point);
        // isFullScreenAd picks which pair of counters grows; both add the count by one and the
        // spend by the point total.
        if (isFullScreenAd){
            App.statistics.tapjoyAdCount++;
            App.statistics.tapjoyAdSpend += point;
        }else{
            App.statistics.tapjoyOfferwallCount++;
            App.statistics.tapjoyOfferwallSpend += point;
        }

        GameTimeStatisticsManager.CommitTimeStamp();
        SaveData.Save();
        
        AppGoogleAnalytics.SendEvent("Tapjoy", parentAd, "小判獲得", point);
        
while_rewardpointlog:
        ServerLogRecord logrec = GetComponent<ServerLogRecord>();
        // 1 marks a full-screen ad and 0 the offerwall, matching the statistics branch above.
        logrec.StartComm_TapjoyLog((isFullScreenAd) ? 1 : 0, point);
        while(logrec.isDone == false){
            yield return null;
        }
        if (logrec.error != null){
            ScreenIndicator.End();
            genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_COMM_FAIL"));
            while(genericDialog.isOpen){
                yield return null;
            }
            ScreenIndicator.Begin();
            goto while_rewardpointlog;
        }
        ScreenIndicator.End();
        ButtonManager.Unlock(BUTTON_GROUPINDEX);
    }
}
