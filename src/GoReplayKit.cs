/*
 * Drives an on-screen recording and live-broadcast menu over UnityReplayKit. Start subscribes
 * handlers to the kit's events. Button callbacks either change menu flags and call update_btns, or
 * ask the kit to start or stop. The kit's event handlers then set the notice text and the integer
 * flags. update_btns and clear are the only places that show or hide objects, so flags set by an
 * event handler reach the screen only when update_btns next runs. The flags act as enums:
 * is_recode 0 idle or 4 active, is_live 0 recording or 5 broadcast, is_mic 0 or 6, and is_sub_menu
 * 2 or is_main_menu 3 for a shown menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoReplayKit : MonoBehaviour
{
    public Text notice;
    public Button main_start_btn;
    public Button main_stop_btn;
    public Button main_stop_live_btn;
    public Transform submenu;
    public Transform mainmenu;
    public Button sub_stop_btn;
    public Button sub_stop_live_btn;
    public Button sub_start_btn;
    public Button sub_start_live_btn;
    public Button sub_cam_btn;
    public Button sub_mic_btn;
    public Button sub_no_cam_btn;
    public Button sub_no_mic_btn;

    public Button main_btn;
    public Button main_live_btn;

    /// <summary>
    /// Set to 1 by init_menu when ReplayKit is available and never reset there; while it is 0,
    /// update_btns hides both menus and returns early.
    /// </summary>
    public int is_available;
    public int is_sub_menu;
    public int is_main_menu;
    public int is_recode;
    public int is_live;
    public int is_mic;
    public int all;

    bool is_clock = true;
    float otime = 0;

    static System.Action ro;
    static System.Action rp;
    /// <summary>
    /// Reused by isHitUI on every call, and built from whichever EventSystem is current when the
    /// component is created.
    /// </summary>
    UnityEngine.EventSystems.PointerEventData eventData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
    List<UnityEngine.EventSystems.RaycastResult> hit = new List<UnityEngine.EventSystems.RaycastResult>();

    /// <summary>
    /// Registers handlers only; nothing here refreshes the buttons, so they keep their scene state
    /// until init_menu or another menu method runs.
    /// </summary>
    public void Start()
    {
     

        // In the live flow, sub_start_live_btn_fun asks the user to pick a service, and a
        // successful pick starts the broadcast at once.
        UnityReplayKit.Instance.BroadcastServiceSelected += () =>
        {
            UnityReplayKit.Instance.StartBroadcast();
        };
        UnityReplayKit.Instance.BroadcastServiceSelectionFailed += (UnityReplayKit.ReplayKitError error) =>
        {
            notice.text = "Broadcast selection failed!";
            is_recode = 0;
            otime = 0;
            is_clock = true;
        };
        // is_live 5 together with is_recode 4 makes update_btns show the two stop-live buttons and
        // hide the start buttons.
        UnityReplayKit.Instance.BroadcastStarted += () =>
        {
            notice.text = "Broadcast started!";

            is_live = 5;
            is_recode = 4;
            otime = 0;
            is_clock = true;
        };
        UnityReplayKit.Instance.BroadcastStartFailed += (UnityReplayKit.ReplayKitError error) =>
        {
            notice.text = "Broadcast failed to start!";
            is_recode = 0;
            otime = 0;
            is_clock = true;
        };
        UnityReplayKit.Instance.BroadcastStopped += () =>
        {
            notice.text = "Broadcast stopped successfully!";
            is_recode = 0;
            otime = 0;
            is_clock = true;
        };
        UnityReplayKit.Instance.BroadcastStopFailed += (UnityReplayKit.ReplayKitError error) =>
        {
            notice.text = "Broadcast failed to stop!";
            is_recode = 0;
            otime = 0;
            is_clock = true;
        };
        // Unlike the stop and failure handlers, finishing leaves is_recode unchanged.
        UnityReplayKit.Instance.BroadcastFinished += () =>
        {
            notice.text = "Broadcast finished!";
            otime = 0;
            is_clock = true;
        };
        UnityReplayKit.Instance.BroadcastFinishFailed += (UnityReplayKit.ReplayKitError error) =>
        {
            notice.text = "Broadcast failed to finish!";

            is_recode = 0;
            otime = 0;
            is_clock = true;
        };
        UnityReplayKit.Instance.PreStart += () =>
        {
            notice.text = "Preparing...";
            otime = 0;
            is_clock = true;
        };
        // Clears recording state and closes the submenu but leaves the notice text as it was.
        UnityReplayKit.Instance.PreShowPreview += () =>
        {
            is_recode = 0;
            is_sub_menu = 0;
            otime = 0;
            is_clock = true;
        };
        UnityReplayKit.Instance.PreStop += () =>
        {
            notice.text = "Stopping...";

            is_recode = 0;
            is_sub_menu = 0;
            otime = 0;
            is_clock = true;
        };
        // Once the preview completes, the recording is always discarded rather than kept.
        UnityReplayKit.Instance.PreviewCompleted += () =>
        {
            UnityReplayKit.Instance.Discard();
        };
        // Keeps whatever is_live the menu chose, so with is_live 0 the sub_stop and main_stop
        // buttons are the ones that appear.
        UnityReplayKit.Instance.Started += () =>
        {
            notice.text = "Recording started!";

            is_recode = 4;
            is_sub_menu = 0;
            otime = 0;
            is_clock = true;
        };
        UnityReplayKit.Instance.StartFailed += (UnityReplayKit.ReplayKitError error) =>
        {
            notice.text = "Unable to start recording!";

            is_recode = 0;
            is_sub_menu = 0;
            otime = 0;
            is_clock = true;
        };
        UnityReplayKit.Instance.Stopped += () =>
        {
            notice.text = "Recording stopped!";

            is_recode = 0;
            is_sub_menu = 0;
            otime = 0;
            is_clock = true;
        };
        UnityReplayKit.Instance.StopFailed += (UnityReplayKit.ReplayKitError error) =>
        {
            notice.text = "Unable to stop recording!";

            is_recode = 0;
            is_sub_menu = 0;
            otime = 0;
            is_clock = true;
        };
        UnityReplayKit.Instance.PreDiscard += () =>
        {
            notice.text = "Discarding...";

            is_recode = 0;
            is_sub_menu = 0;
            otime = 0;
            is_clock = true;
        };
        UnityReplayKit.Instance.Discarded += () =>
        {
            notice.text = "Recording discarded!";

            is_recode = 0;
            is_sub_menu = 0;
            otime = 0;
            is_clock = true;
        };
    }


    /// <summary>
    /// Returns false when there is no EventSystem; otherwise raycasts at the current mouse position
    /// against all raycasters.
    /// </summary>
    public bool isHitUI()
    {
        eventData.position = Input.mousePosition;
        eventData.pressPosition = Input.mousePosition;
        if (UnityEngine.EventSystems.EventSystem.current == null)
        {
            return false;
        }
        // Any result in the list counts as a hit; IsPointerOverGameObject is checked only when the
        // list is empty.
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventData, hit);
        if (hit.Count > 0)
        {
            return true;
        }
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            return true;
        }
        return false;
    }

    public void clear()
    {
        mainmenu.transform.gameObject.SetActive(false);
        submenu.transform.gameObject.SetActive(false);
    }
    /// <summary>
    /// Resets every flag to 0 except is_available, which can only become 1 here. With all flags at
    /// 0, both menus are hidden and the start, main and no-mic buttons show.
    /// </summary>
    public void init_menu()
    {

        if (UnityReplayKit.Instance.IsReplayKitAvailable)
        {
            is_available = 1;
        }
        is_sub_menu = 0;
        is_main_menu = 0;

        is_recode = 0;
        is_live = 0;
        is_mic = 0;
        all = 0;
        update_btns();

    }
    /// <summary>
    /// Opens the main menu and closes the submenu; the main menu still stays hidden while a
    /// recording is active.
    /// </summary>
    public void btn_main_start()
    {
        is_main_menu = 3;
        is_sub_menu = 0;
        update_btns();

    }
    public void update_btns()
    {
        if (is_available == 0)
        {
            clear();
            return;
        }
        // is_main_menu 3 alone is not enough, because an active recording (is_recode 4) keeps the
        // main menu hidden.
        mainmenu.transform.gameObject.SetActive(is_recode == 0 && is_main_menu == 3);
        submenu.transform.gameObject.SetActive(is_sub_menu == 2);

        main_btn.transform.gameObject.SetActive(is_recode==0);
        main_live_btn.transform.gameObject.SetActive(is_recode == 0);


        // Idle shows the sub_start pair and active shows the sub_stop pair; is_live picks record
        // versus live within each pair.
        sub_stop_btn.transform.gameObject.SetActive(is_recode == 4 && is_live == 0);
        sub_stop_live_btn.transform.gameObject.SetActive(is_recode == 4 && is_live == 5);

        sub_start_btn.transform.gameObject.SetActive(is_recode == 0 && is_live == 0);
        sub_start_live_btn.transform.gameObject.SetActive(is_recode == 0 && is_live == 5);
        // The mic pair shows the current state: sub_mic_btn when the microphone is on, and
        // sub_no_mic_btn when it is off.
        sub_mic_btn.transform.gameObject.SetActive(is_mic == 6);
        sub_no_mic_btn.transform.gameObject.SetActive(is_mic == 0);
        main_start_btn.transform.gameObject.SetActive(is_recode == 0) ;
        main_stop_btn.transform.gameObject.SetActive(is_recode == 4 && is_live == 0);
        main_stop_live_btn.transform.gameObject.SetActive(is_recode == 4 && is_live == 5);

    }
    /// <summary>
    /// Swaps the main menu for the submenu in recording mode, where is_live 0 selects
    /// sub_start_btn.
    /// </summary>
    public void main_btn_fun()
    {
        is_main_menu = 0;
        is_sub_menu = 2;
        is_live = 0;
        update_btns();
    }
    /// <summary>
    /// Same swap in broadcast mode; is_live 5 selects sub_start_live_btn.
    /// </summary>
    public void main_live_btn_fun()
    {
        is_main_menu = 0;
        is_sub_menu = 2;
        is_live = 5;
        update_btns();
    }
    /// <summary>
    /// Only requests a start; is_recode changes later, when the Started or StartFailed handler
    /// runs.
    /// </summary>
    public void sub_start_btn_fun()
    {

        UnityReplayKit.Instance.StartRecording();
    }
    public void sub_start_live_btn_fun()
    {
        UnityReplayKit.Instance.SelectBroadcastingService();
    }
    public void sub_stop_btn_fun()
    {
        // Does nothing during a broadcast, and sets is_recode to 0 right away without waiting for
        // the Stopped handler.
        if (is_live == 0)
        {
            UnityReplayKit.Instance.StopRecordingAndShowPreview();
            is_recode = 0;
        }
      
    }
    public void sub_stop_live_btn_fun()
    {
        // Clears is_recode before requesting the stop, so the state is already idle whatever the
        // stop handlers report.
        is_recode = 0;
        UnityReplayKit.Instance.StopBroadcast();
    }
    public void sub_mic_btn_fun()
    {
        // Neither mic method calls update_btns, so the mic buttons swap only on the next refresh.
        UnityReplayKit.Instance.UseMicrophone = true;
        is_mic = 6;

    }
    public void sub_no_mic_btn_fun()
    {
        UnityReplayKit.Instance.UseMicrophone = false;
        is_mic = 0;
    }

    //页面进出底部条条会消失
    public void out_broad_recoder()
    {
        // Outside a started game, the menus are hidden unless is_recode and is_live are both
        // nonzero. For example, is_recode 4 with is_live 0 clears them, while 4 with 5 keeps them.
        if (!GameLogicManager.instance.isStart)
        {
            if (is_recode == 0 || is_live == 0)
            {
                clear();
            }
        }
        // In Single or PVP mode, only is_recode 4 with is_live 5, a running broadcast, keeps the
        // menus; clear hides them without changing any flag.
        if (GameLogicManager.instance.currentGameModel==GameModel.SingleModel || GameLogicManager.instance.currentGameModel == GameModel.PVPModel)
        {
            if (is_recode != 4 || is_live != 5)
            {
                clear();
            }
        }
    }


}
