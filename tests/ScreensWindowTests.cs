/*
 * Exercises the account window's shared parts directly rather than through a login: CommonUiUtil's
 * dialog, toast and loading indicator, back navigation through ViewManager, the SDK's show/hide
 * and corner-button calls, and actions deferred until focus returns. Open boots, sets whether the
 * account-information corner button shows itself, and starts a login so the window and Canvas
 * exist before a test calls the utilities on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Accounts.Utils.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Program.Tests
{
    /// <summary>The account window's own parts: the cloud-save view, dialogs, toasts, the loading indicator, back
    /// navigation, the window and corner-button calls the game makes, and actions deferred to the next focus.</summary>
    public class ScreensWindowTests : ScreenTests
    {
        void Open(bool autoShowInfoBtn = true)
        {
            Boot();
            // This is set before Login, so the corner buttons follow it when the window first
            // shows.
            AccountSdkUIFacade.SetAutoShowRightBottom(autoShowInfoBtn);
            Sdk.Login().Subscribe();
            Engine.Frame();
        }

        // Every Bootstrap in the process adds its own handler to CommonUiUtil's hooks, so one call may build a dialog
        // or toast per handler: the tests act on the newest.
        static UIWindowDialog[] Dialogs => Canvas.GetComponentsInChildren<UIWindowDialog>();

        /// <summary>
        /// A button's label is taken as the first TMP_Text under it.
        /// </summary>
        static string Label(Button button) => button.GetComponentInChildren<TMP_Text>().text;

        [Fact]
        public void TheCloudSaveInfoViewOpensFromTheCornerButtonAndTheSdkAtItsTop()
        {
            Open();
            Click("CloudSaveInfoBtn");
            Assert.True(Shown("CloudSaveInfoView"));
            Assert.False(Shown("CloudSaveInfoView/Content/Btns"), "the web link is for OAuth-only sign-in");
            var scroll = Node("CloudSaveInfoView/Content/Scroll View").GetComponent<ScrollRect>();
            // The view is scrolled to the bottom (0) before it is closed; reopening it through the
            // SDK call must bring it back to the top (1).
            scroll.verticalNormalizedPosition = 0;
            Click("CloudSaveInfoView/Title/ExitBtn");
            Assert.False(Shown("CloudSaveInfoView"));

            Sdk.ShowCloudSaveInfo();
            Assert.True(Shown("CloudSaveInfoView"));
            Assert.Equal(1f, scroll.verticalNormalizedPosition);
        }

        [Fact]
        public void ADialogRunsTheChosenCallbackAndCloses()
        {
            Open();
            int confirmed = 0, cancelled = 0;
            CommonUiUtil.ShowDialogWindow(Canvas, "Title", "Short question?", () => confirmed++, () => cancelled++);
            var dialog = Dialogs.Last();
            // With only callbacks given, the buttons get default labels and a short message is
            // centred.
            Assert.Equal("确定", Label(dialog.AgreeBtn));
            Assert.Equal("取消", Label(dialog.DisAgreeBtn));
            Assert.Equal(TextAlignmentOptions.Center, dialog.contentText.alignment);
            Assert.True(UnityEngine.EventSystems.EventSystem.Click(dialog.DisAgreeBtn.gameObject));
            Engine.Frame();
            // A destroyed Unity object compares equal to null, so this checks that one Frame after
            // the click the dialog has been destroyed.
            Assert.True(dialog == null, "the dialog is gone");
            Assert.Equal((0, 1), (confirmed, cancelled));

            CommonUiUtil.ShowDialogWindow(Canvas, "Title", "A first line that is long enough\\nand a second", ("Yes", () => confirmed++), ("", () => cancelled++));
            dialog = Dialogs.Last();
            // The escaped \n in the message becomes a real line break on screen, and this longer
            // two-line text is left-aligned instead of centred.
            Assert.Equal("A first line that is long enough\nand a second", dialog.contentText.text);
            Assert.Equal(TextAlignmentOptions.Left, dialog.contentText.alignment);
            Assert.Equal("Yes", Label(dialog.AgreeBtn));
            Assert.False(dialog.DisAgreeBtn.gameObject.activeSelf, "a blank label hides its button");
            Assert.True(UnityEngine.EventSystems.EventSystem.Click(dialog.AgreeBtn.gameObject));
            Engine.Frame();
            Assert.True(dialog == null, "the dialog is gone");
            Assert.Equal((1, 1), (confirmed, cancelled));

            // OnlyAgreeBtn hides the cancel button even though a cancel callback is passed.
            CommonUiUtil.ShowDialogWindow(Canvas, "Title", "Only one way", () => { }, () => { }, CommonUiUtil.DialogOption.OnlyAgreeBtn);
            Assert.False(Dialogs.Last().DisAgreeBtn.gameObject.activeSelf);
        }

        [Fact]
        public void AToastShowsItsTextThenGoes()
        {
            Open();
            // 0.2 is the toast's lifetime in seconds; the wait ends once no UITempMsg is left
            // under the canvas.
            CommonUiUtil.ShowMsg(Canvas, "Saved to the cloud", 0.2f);
            Assert.Equal("Saved to the cloud", LastToast());
            Until(() => Canvas.GetComponentsInChildren<UITempMsg>().Length == 0, "the toast goes");
        }

        [Fact]
        public void TheLoadingIndicatorAnimatesOncePerParentAndGoesAfterItsTimeout()
        {
            Open();
            CommonUiUtil.ShowLoadingWindow(Canvas, 10f);
            CommonUiUtil.ShowLoadingWindow(Canvas, 10f);
            // A second call on the same parent reuses the indicator, leaving a single ui_loading
            // child.
            Assert.Single(Enumerable.Range(0, Canvas.childCount).Where(i => Canvas.GetChild(i).name == "ui_loading"));
            var image = Canvas.Find("ui_loading/Image").GetComponent<Image>();
            var frames = new HashSet<string>();
            // Sprite names are gathered until four distinct ones have been seen, which proves the
            // frames change. A missing sprite is recorded as none and must not appear.
            Until(() => frames.Add(image.sprite?.name ?? "none") && frames.Count >= 4, "the frames turn");
            Assert.DoesNotContain("none", frames);
            // Calling again with 0.3 s replaces the 10 s timeout, so the indicator goes soon
            // without a hide call.
            CommonUiUtil.ShowLoadingWindow(Canvas, 0.3f);
            Until(() => Canvas.Find("ui_loading") == null, "removed after its new timeout");

            CommonUiUtil.ShowLoadingWindow(Canvas, 10f);
            // Hiding removes the indicator well before its 10 s timeout.
            CommonUiUtil.HideLoadingWindow(Canvas);
            Until(() => Canvas.Find("ui_loading") == null, "hidden on request");
        }

        [Fact]
        public void BackGoesToTheViewBelow()
        {
            Open();
            // The default panel depends on the distro, so the test records whichever login view is
            // up instead of assuming one.
            var login = Shown("AccountLoginView") ? "AccountLoginView" : "EmailLoginRegisteView";
            Click("CloudSaveInfoBtn");
            // Each GoBackEvent closes the top view, first the cloud-save view and then the login
            // panel under it. True means that the event was handled.
            Assert.True(ViewManager.RunNavigationEvent(NavigationEvent.GoBackEvent));
            Assert.False(Shown("CloudSaveInfoView"));
            Assert.True(Shown(login), "the login panel stays");
            Assert.True(ViewManager.RunNavigationEvent(NavigationEvent.GoBackEvent));
            Assert.False(Shown(login), "then the login panel goes");
        }

        [Fact]
        public void TheGameShowsAndHidesTheWindowAndItsCornerButtons()
        {
            Open(autoShowInfoBtn: false);
            // With auto-show off, only the cloud-save button is up; the account-information button
            // waits for ShowUIRightBottom.
            Assert.True(Shown("CloudSaveInfoBtn"));
            Assert.False(Shown("AccountInformationBtn"), "SetAutoShowRightBottom(false)");
            Sdk.SetCanvasSortingOrder(30);
            Assert.Equal(30, Canvas.GetComponent<Canvas>().sortingOrder);

            // Hiding keeps the window in the hierarchy but makes its CanvasGroup transparent and
            // non-blocking, so touches stop reaching its buttons; ShowUiView restores both.
            Sdk.HideUiView();
            var group = Window.GetComponent<CanvasGroup>();
            Assert.Equal((0f, false), (group.alpha, group.blocksRaycasts));
            Assert.False(UnityEngine.EventSystems.EventSystem.Click(Node("CloudSaveInfoBtn")), "a hidden window takes no touches");
            Sdk.ShowUiView();
            Assert.Equal((1f, true), (group.alpha, group.blocksRaycasts));

            Sdk.HideUIRightBottom();
            Assert.False(Shown("CloudSaveInfoBtn") || Shown("AccountInformationBtn"));
            // Hiding the corner buttons leaves the login panel itself up.
            Assert.True(AccountSdkUIFacade.GetAccountSdkUIFacade().GetAccountisActiveAndEnabled(false), "the login panel is up");
            Sdk.ShowUIRightBottom();
            Assert.True(Shown("CloudSaveInfoBtn") && Shown("AccountInformationBtn"));

            Sdk.ShowCloudSaveInfo();
            // Opening the account data view closes the cloud-save view, and these repeated calls
            // still leave a single AccountSdkUIFacade.
            Sdk.ShowAccountData();
            Assert.True(Shown("AccountInformationView"));
            Assert.False(Shown("CloudSaveInfoView"), "the info and cloud-save views exclude each other");
            Assert.Single(UnityEngine.Object.FindObjectsOfType<AccountSdkUIFacade>());
        }

        [Fact]
        public void ADeferredActionRunsOnceWhenTheAppRegainsFocusEvenWithTheWindowHidden()
        {
            Open();
            Sdk.HideUiView();
            int ran = 0;
            // The action waits for focus to come back. Losing focus does not run it, the first
            // regain runs it, and a second regain does not run it again, even with the window
            // hidden.
            CommonUiUtil.AddFocusCheckAction(() => ran++);
            Engine.ApplicationFocus(false);
            Assert.Equal(0, ran);
            Engine.ApplicationFocus(true);
            Engine.ApplicationFocus(true);
            Assert.Equal(1, ran);
        }
    }
}
