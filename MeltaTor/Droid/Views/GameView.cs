using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MonoCross.Navigation;
using MeltaTor;
using System.Drawing;
using MeltaTor.Droid;
using MeltaTor.Controllers;
using System.Timers;
using MeltaTor.Droid.UILib;
using Android.Graphics;
using Android.Graphics.Drawables;
using System.Threading;
using Android.Media;
using play.billing.v3;
using Xamarin.GoogleAnalyticsV2.Tracking;
using Com.Google.Ads;
using Android.Util;


namespace MeltaTor.Droid.Views
{
	[Activity (Label = "Game view", ScreenOrientation=ScreenOrientation.Portrait)]
	[DoNotShowNavBar()]
	public class GameView : UIViewActivity<GameState, GameController>, IPlayListener
	{
		/// <summary>
		/// Ad unit id passed to the AdView created in PutAdsToWindow.
		/// </summary>
		const string admobId = "ca-app-pub-0000000000000000/0000000000";
		
		/// <summary>
		/// Full-screen spinner. OnCreate shows it, and it stays up until the bitmap-loading thread
		/// started in OnResume finishes. It is shown again around each background save or challenge
		/// call.
		/// </summary>
		private EvdavanFullscreenWaitView waitView;
		
		/// <summary>
		/// Live board control. OnResume creates a new one and OnPause removes, disposes and nulls
		/// it, so it is null between those two calls. The colour-picker handlers call
		/// StartBomb/StartCan on it.
		/// </summary>
		private GameUIControl gameView;
		
		/// <summary>
		/// Header labels. lbScore and lbMoves are rewritten by the timer when the Controller
		/// requests it; lbLevel is rewritten on a level change and by the settings level arrows.
		/// </summary>
		private UILabel lbScoreLabel;
		private UILabel lbScore;
		private UILabel lbMoves;
		private UILabel lbLevel;
		private UILabel lbNext;
		
		/// <summary>
		/// Level-change popup. The timer fills it in and shows it when
		/// Controller.RequestUILevelUpdate is set; its OK button hides it and the overlay.
		/// </summary>
		private UIView levelAlert;
		private UILabel lbLevAlertTitle;
		private UILabel lbLevaAlertText;
		private UIImageView ivLevelAlert;
		private UIButton btnLevelAlertOk;
		
		/// <summary>
		/// Short banner for "tool added" and extra-score messages. The timer shows it and a worker
		/// thread hides it about one second later.
		/// </summary>
		private UIView alertTool;
		private UILabel lbAlertTool;
		
		/// <summary>
		/// The four buttons in the row under the board. Each has a caption label; the captions and
		/// buttons are laid out right to left in OnCreate.
		/// </summary>
		private UIButton btnNew;
		private UILabel lbNew;
		
		private UIButton btnUndo;
		private UILabel lbUndo;
		
		private UIButton btnTools;
		private UILabel lbTools;
		
		private UIButton btnSettings;
		private UILabel lbSettings;

		/// <summary>
		/// Full-screen custom button that sits between the game and an open popup. Show methods
		/// bring it to the front first and the dialog second, so the dialog ends up above it.
		/// </summary>
		private UIButton overlay;
		
		/// <summary>
		/// Previews of the next balls. The timer reloads them when Controller.InvNext is set, and
		/// the third image is cleared unless Model.Balls is greater than 2.
		/// </summary>
		private UIImageView imgNext1;
		private UIImageView imgNext2;
		private UIImageView imgNext3;
		
		/// <summary>
		/// Confirmation built fresh by StartNewGame each time a game with progress is abandoned.
		/// </summary>
		private UIView newgameAlert;
		private UIButton btnNewGameOk;
		private UIButton btnNewGameCancel;
		
		/// <summary>
		/// Strip under the buttons holding the bomb and pencil tools, their progress bars and the
		/// elapsed-time label. PutAdsToWindow hides it when it would overlap the ad container.
		/// </summary>
		private UIView bottomBoard;
		private UIImageView imgBottomBoard;
		private UIButton btnBomb;
		private UIButton btnPencil;
		private UIImageView imgBottomGreenBar1;
		private UIImageView imgBottomGreenBar2;
		private UILabel lbElapsed;
		
		/// <summary>
		/// Challenge info panel. It is visible only while Model.GameType is Challenge and shows the
		/// leader name and top score.
		/// </summary>
		private UIView infoBoard;
		private UIImageView imgInfoBoard;
		private UILabel lbInfo1;
		private UILabel lbInfo2;
		private UILabel lbInfo3;
		
		private Com.Google.Ads.AdView adViewWindow;
		
		/// <summary>
		/// Static base image at the board position. The real GameUIControl is added above it in
		/// OnResume and stays invisible until its bitmaps are loaded.
		/// </summary>
		private UIImageView boardFake;
		
		private bool adOnWindow;
		
		/// <summary>
		/// Bottom strip that hosts the AdView banner; its top edge is compared with bottomBoard to
		/// decide whether the tools strip fits.
		/// </summary>
		private UIView adContainer;
		
		/// <summary>
		/// System.Timers timer: Elapsed fires on a thread-pool thread, so timer_Elapsed hands all
		/// widget work to RunOnUiThread. OnDestroy stops it and sets it to null.
		/// </summary>
		private System.Timers.Timer timer = new System.Timers.Timer();
		/// <summary>
		/// Last elapsed value written to lbElapsed; the label is rewritten only when Model.Elapsed
		/// differs from it. Starting at -10 makes the first tick write the label for any elapsed
		/// value other than -10.
		/// </summary>
		int lastElapsed = -10;
		
		/// <summary>
		/// Player preferences, stored as "1"/"0" under "SoundEffects" and "PlayMusic" and reloaded
		/// in OnResume. Both default to on when nothing is stored.
		/// </summary>
		bool SoundEffects = true;
		bool PlayMusic = true;
		/// <summary>
		/// Highest n such that t1.mp3 … tn.mp3 are all present. CheckMusicDownload writes it from a
		/// worker thread, and the track arrows and TrackFinished use it as the upper bound.
		/// </summary>
		public int tracksDownloaded = 0;
		/// <summary>
		/// One-based number of the current track file tN.mp3, persisted as "lastTrack".
		/// </summary>
		int MusicTrack = 1;
		/// <summary>
		/// Audio players created in OnResume and disposed and nulled in OnStop; GameSoundPlayer
		/// checks player for null because of that gap.
		/// </summary>
		SoundPlayer player;
		MusicPlayer musicPlayer;
		/// <summary>
		/// Set when a PlayAsync call is issued and cleared when it throws; CheckMusicDownload uses
		/// it to start music only once while downloading.
		/// </summary>
		bool musicPlaying;
		
		/// <summary>
		/// Game-over popup: a title, three text lines and four stacked buttons built by
		/// BuildGameOver.
		/// </summary>
		UIView gameOverDlg;
		UILabel lbGameOverTitle;
		UILabel lbGameOverLine1,lbGameOverLine2,lbGameOverLine3;
		UIButton btnGameOverContinue;
		UIButton btnGameOverChallenge;
		UIButton btnGameOverNew;
		UIButton btnGameOverLeave;
		
		/// <summary>
		/// Tools popup showing owned, used and ready counts for bombs (tool 1) and spray cans (tool
		/// 2), plus use, earn, buy and close buttons.
		/// </summary>
		UIView toolDlg;
		UILabel lbToolTitle1;
		UILabel lbToolTitle2;
		UILabel lbToolOwned1;
		UILabel lbToolUsed1;
		UILabel lbToolReady1;
		UILabel lbToolOwned2;
		UILabel lbToolUsed2;
		UILabel lbToolReady2;
		UIButton btnToolUseBomb;
		UIButton btnToolUseCan;
		UIButton btnToolClose;
		UIButton btnToolEarn;
		UIButton btnToolBuy;
		
		/// <summary>
		/// Colour picker strip with seven colour buttons; which tool the chosen colour is applied
		/// to comes from useTool.
		/// </summary>
		UIView useToolDlg;
		UILabel lbUseToolTitle;
		UIButton btnUseTool1;
		UIButton btnUseTool2;
		UIButton btnUseTool3;
		UIButton btnUseTool4;
		UIButton btnUseTool5;
		UIButton btnUseTool6;
		UIButton btnUseTool7;
		UIButton btnUseToolCancel;
		/// <summary>
		/// Tool being applied by the colour picker: 1 means bomb and 2 means can, as set by
		/// ShowUseToolsPopup.
		/// </summary>
		int useTool;
		
		/// <summary>
		/// Settings popup rows for sound, music, track and level; ShowSettingsPopup refreshes all
		/// of them from the current state each time it opens.
		/// </summary>
		UIView settingsDlg;
		UILabel lbSound;
		UIButton btnSound;
		UILabel lbMusic;
		UIButton btnMusic;
		UILabel lbTrack;
		UIButton btnTrackNext;
		UIButton btnTrackPrev;
		UILabel lbSettingsLevel;
		UIButton btnSettingsLevelNext;
		UIButton btnSettingsLevelPrev;
		UIButton btnSettingsCancel;
		
		/// <summary>
		/// Buy popup with three product rows; the labels and buttons are filled from the billing
		/// service's SKU details.
		/// </summary>
		UIView buyDlg;
		UILabel lbBuyProd1;
		UILabel lbBuyProd2;
		UILabel lbBuyProd3;
		UILabel lbBuyDesc1;
		UILabel lbBuyDesc2;
		UILabel lbBuyDesc3;
		UIButton btnBuyProd1;
		UIButton btnBuyProd2;
		UIButton btnBuyProd3;
		UIButton btnBuyCancel;

		/// <summary>
		/// Number of track files CheckMusicDownload looks for, t1.mp3 through t17.mp3.
		/// </summary>
		public const int MUSICTRACKS = 17;
		
		/// <summary>
		/// In-app product ids, sent in the GetSkuDetails request and matched against each returned
		/// Sku.
		/// </summary>
		public const string BuyProduct1Id = "bomb50";
		public const string BuyProduct2Id = "pencil100";
		public const string BuyProduct3Id = "combo1";
		
		private List<string> products;
		private bool pricesLoaded;

		/// <summary>
		/// Billing connection created on the first ShowBuyToolPopup call and disposed in OnDestroy.
		/// m_requestId is post-incremented for each request sent, and m_sig is passed to the
		/// BillingService constructor.
		/// </summary>
		private BillingService m_service;
		private int m_requestId = 1;
		private string m_sig = "";

		public GameView() : base()
		{
		}

		/// <summary>
		/// Builds the whole widget tree once and subscribes to Controller sounds. It starts a game
		/// at the player's start level, shows the spinner, places the ad if enabled and starts the
		/// step timer. The board itself is created later, in OnResume.
		/// </summary>
		protected override void OnCreate(Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);

			RequestedOrientation = ScreenOrientation.Portrait;
			
      		// Fullscreen with pan-style soft input; the orientation is also locked to portrait by
      		// the Activity attribute.
      		Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
      		this.Window.SetSoftInputMode(SoftInput.AdjustPan);

			UIImage img = UIImage.FromFile("Images/back1.png");
			this.View.MainLayout.SetBackgroundDrawable(new BitmapDrawable(img.GetBitmap()));
			
			// Back arrow: removing the banner first disposes the AdView. OnBackPressed may then
			// only close an open popup instead of leaving the screen.
			UIButton btnTest = Helper.BuildNavbarButton(Helper.NavarButtonIcons.prev);
			View.AddSubview(btnTest);
			btnTest.TouchUpInside += (sender, e) => {
				RemoveAdFromWindow();
				OnBackPressed();
			};
			
			// The "0" prefix lets an empty stored value parse as 0 instead of throwing. For
			// example "" becomes "0", which gives 0, and "3" becomes "03", which gives 3.
			if (BLService.login != null) {
				BLService.login.StartLevel = int.Parse("0" + Helper.ReadSetting("StartLevel", "2"));
			}
			
			// Board side in device pixels. Dividing by ScreenKx/ScreenKy turns it back into layout
			// units. For example, with ScreenKx 2 and ScreenKy 2.5, gameH is 632, so the frame is
			// 316 wide and 252.8 high.
			float gameH = UIView.ScreenKx * 316;
			boardFake = new UIImageView(new RectangleF(2,46,gameH / UIView.ScreenKx, gameH / UIView.ScreenKy));
			boardFake.Image = UIImage.FromFile("GameImages/base.png");
			boardFake.ContentMode = UIViewContentMode.ScaleToFill;
			View.AddSubview(boardFake);
			
			lbScoreLabel = new UILabel(new RectangleF(60,18,50,30));
			lbScoreLabel.Text = Translations.MSG("game_score");
			lbScoreLabel.Font = UIFont.FromName(Helper.GameFontName, 17);
			lbScoreLabel.TextColor = Helper.GameTextColor;
			lbScoreLabel.TextAlignment = UITextAlignment.Left;
			lbScoreLabel.BackgroundColor = UIColor.Clear;
			View.AddSubview(lbScoreLabel);
			
			lbScore = new UILabel(new RectangleF(110,16,80,35));
			// Score padded to six digits, so 1234 is shown as "001234"; the timer uses the same
			// format.
			lbScore.Text = Model.Score.ToString("D06");
			lbScore.Font = UIFont.FromName(Helper.GameFontName, 23.5f);
			lbScore.TextColor = Helper.GameTextColor;
			lbScore.TextAlignment = UITextAlignment.Left;
			lbScore.BackgroundColor = UIColor.Clear;
			View.AddSubview(lbScore);
			
			lbMoves = new UILabel(new RectangleF(205,0,80,35));
			lbMoves.Text = "" + Translations.MSG("game_moves") + " " + Model.Moves;
			lbMoves.Font = UIFont.FromName(Helper.GameFontName, 16);
			lbMoves.TextColor = Helper.GameTextColor;
			lbMoves.TextAlignment = UITextAlignment.Left;
			lbMoves.BackgroundColor = UIColor.Clear;
			View.AddSubview(lbMoves);
			
			lbNext = new UILabel(new RectangleF(205,20,80,25));
			lbNext.Text = Translations.MSG("game_next");
			lbNext.Font = UIFont.FromName(Helper.GameFontName, 16);
			lbNext.TextColor = Helper.GameTextColor;
			lbNext.TextAlignment = UITextAlignment.Left;
			lbNext.BackgroundColor = UIColor.Clear;
			View.AddSubview(lbNext);
			
			// Next-ball previews sit 22 units apart starting at x 255: 255, 277 and 299.
			imgNext1 = new UIImageView(new RectangleF(255f,2,20,40));
			View.AddSubview(imgNext1);

			imgNext2 = new UIImageView(new RectangleF(255+22f,2,20,40));
			View.AddSubview(imgNext2);

			imgNext3 = new UIImageView(new RectangleF(255+22+22f,2,20,40));
			View.AddSubview(imgNext3);
			
			lbLevel = new UILabel(new RectangleF(60,0,80,35));
			// The level name comes from a translation key built from the number, for example
			// "game_level2".
			lbLevel.Text = Translations.MSG("game_level" + Model.Level);
			lbLevel.Font = UIFont.FromName(Helper.GameFontName, 16);
			lbLevel.TextColor = Helper.GameTextColor;
			lbLevel.TextAlignment = UITextAlignment.Left;
			lbLevel.BackgroundColor = UIColor.Clear;
			View.AddSubview(lbLevel);
			
			// The level alert is created hidden; its text frame is resized afterwards to leave
			// room for the help image placed at 105,160.
			levelAlert = Helper.BuildAlert(new RectangleF(20,100,280,320), out lbLevAlertTitle, out lbLevaAlertText, out ivLevelAlert, out btnLevelAlertOk);
			levelAlert.Hidden = true;
			View.AddSubview(levelAlert);
			lbLevAlertTitle.Text = Translations.MSG("game_headsup");
			btnLevelAlertOk.SetTitle(Translations.MSG("OK"), UIControlState.Normal);
			btnLevelAlertOk.TouchUpInside += (sender, e) => {
				levelAlert.Hidden = true;
				overlay.Hidden = true;
			};
			lbLevaAlertText.Frame = new RectangleF(15, 55, levelAlert.Frame.Width-30, levelAlert.Frame.Height-190);
			
			// gameY is the board top in layout units and y is the board bottom. Buttons step left
			// from bx 275 by 46: undo at 275, tools at 229, settings at 183 and new game at 137.
			int gameY = 46;
			
			int bx=275, btnSize=46;
			
			btnUndo = UIButton.FromType(UIButtonType.Custom);
			int y = (int)(gameH/UIView.ScreenKy)+gameY;
			btnUndo.Frame = new RectangleF(bx,y,44,44);
			btnUndo.BackgroundColor = Android.Graphics.Color.Transparent;
			btnUndo.SetBackgroundImage(UIImage.FromBundle("Images/undo_button.png"), UIControlState.Normal);
			btnUndo.SetBackgroundImage(UIImage.FromBundle("Images/undo_button_disabled.png"), UIControlState.Disabled);
			btnUndo.ContentMode = UIViewContentMode.ScaleToFill;
			// Undo is enabled and disabled each tick from Controller.CanUndo.
			btnUndo.TouchUpInside += (s, e) => {
				Controller.UndoLast();
			};
			View.AddSubview(btnUndo);
			
			lbUndo = new UILabel(new RectangleF(bx-10,y+btnSize-2,64,25));
			lbUndo.Text = Translations.MSG("game_undo");
			lbUndo.Font = UIFont.FromName(Helper.GameFontName, 13);
			lbUndo.TextColor = Helper.GameTextColor;
			lbUndo.TextAlignment = UITextAlignment.Center;
			lbUndo.BackgroundColor = UIColor.Clear;
			View.AddSubview(lbUndo);
			
			bx -= btnSize;
			btnTools = UIButton.FromType(UIButtonType.Custom);
			btnTools.Frame = new RectangleF(bx,y,44,44);
			btnTools.BackgroundColor = UIColor.Clear;
			btnTools.SetBackgroundImage(UIImage.FromBundle("Images/tools_button.png"), UIControlState.Normal);
			btnTools.SetBackgroundImage(UIImage.FromBundle("Images/tools_button_disabled.png"), UIControlState.Disabled);
			btnTools.ContentMode = UIViewContentMode.ScaleToFill;
			btnTools.TouchUpInside += (s, e) => {
				ShowToolsPopup();
			};
			View.AddSubview(btnTools);
			
			lbTools = new UILabel(new RectangleF(bx-10,y+btnSize-2,64,25));
			lbTools.Text = Translations.MSG("game_tools");
			lbTools.Font = UIFont.FromName(Helper.GameFontName, 13);
			lbTools.TextColor = Helper.GameTextColor;
			lbTools.TextAlignment = UITextAlignment.Center;
			lbTools.BackgroundColor = UIColor.Clear;
			View.AddSubview(lbTools);
			
			bx -= btnSize;
			btnSettings = UIButton.FromType(UIButtonType.Custom);
			btnSettings.Frame = new RectangleF(bx,y,44,44);
			btnSettings.BackgroundColor = UIColor.Clear;
			btnSettings.SetBackgroundImage(UIImage.FromBundle("Images/settings_button.png"), UIControlState.Normal);
			btnSettings.SetBackgroundImage(UIImage.FromBundle("Images/settings_button_disabled.png"), UIControlState.Disabled);
			btnSettings.ContentMode = UIViewContentMode.ScaleToFill;
			btnSettings.TouchUpInside += (s, e) => {
				ShowSettingsPopup();
			};
			View.AddSubview(btnSettings);
			
			lbSettings = new UILabel(new RectangleF(bx-10,y+btnSize-2,64,25));
			lbSettings.Text = Translations.MSG("game_settings");
			lbSettings.Font = UIFont.FromName(Helper.GameFontName, 13);
			lbSettings.TextColor = Helper.GameTextColor;
			lbSettings.TextAlignment = UITextAlignment.Center;
			lbSettings.BackgroundColor = UIColor.Clear;
			View.AddSubview(lbSettings);
			
			
			bx -= btnSize;
			btnNew = UIButton.FromType(UIButtonType.Custom);
			btnNew.Frame = new RectangleF(bx,y,44,44);
			btnNew.BackgroundColor = UIColor.Clear;
			btnNew.SetBackgroundImage(UIImage.FromBundle("Images/newgame_button.png"), UIControlState.Normal);
			btnNew.SetBackgroundImage(UIImage.FromBundle("Images/newgame_button_disabled.png"), UIControlState.Disabled);
			btnNew.ContentMode = UIViewContentMode.ScaleToFill;
			// In a challenge the finished game is saved first and the player is asked about
			// returning to normal play; otherwise a new game starts at once through StartNewGame.
			btnNew.TouchUpInside += (s, e) => {
				if(Model.GameType == GameType.Challenge) {
					Controller.SaveFinishedGame();
					UIAlertView b = new UIAlertView("", Translations.MSG("game_backtonormal"), null,Translations.MSG("no"), new string[] { Translations.MSG("yes") });
					b.Clicked += (object s1, Android.Content.DialogClickEventArgs ev) => {
						// Any answer other than the button reported as -2 (Android's
						// negative-button code) resets moves and switches to a normal game. With
						// -2 the challenge type is kept; StartNewGame runs in both cases.
						if (ev.Which != -2) 
						{
							Model.Moves = 0;
							Model.GameType = GameType.Normal;
							Model.ChallengeID = 0;
						}
						StartNewGame();
					};
					b.Show(this);
					return;
				}
				StartNewGame();
			};
			View.AddSubview(btnNew);
			
			lbNew = new UILabel(new RectangleF(bx-10,y+btnSize-2,64,25));
			lbNew.Text = Translations.MSG("game_newgame");
			lbNew.Font = UIFont.FromName(Helper.GameFontName, 13);
			lbNew.TextColor = Helper.GameTextColor;
			lbNew.TextAlignment = UITextAlignment.Center;
			lbNew.BackgroundColor = UIColor.Clear;
			View.AddSubview(lbNew);
			
			bottomBoard = new UIView();
			// The tools strip sits 20 units below the 44-unit button row.
			bottomBoard.Frame = new RectangleF(60,y+44+20,200,60);
			View.AddSubview(bottomBoard);
			
			imgBottomBoard = new UIImageView(new RectangleF(0f,0f,200f,60f));
			imgBottomBoard.Image = UIImage.FromFile("Images/bottomboard.png");
			bottomBoard.AddSubview(imgBottomBoard);
			
			btnBomb = UIButton.FromType(UIButtonType.Custom);
			btnBomb.Frame = new RectangleF(8,8,44,40);
			btnBomb.SetBackgroundImage(UIImage.FromFile("Images/bomb.png"), UIControlState.Normal);
			btnBomb.SetBackgroundImage(UIImage.FromFile("Images/bomb_d.png"), UIControlState.Disabled);
			bottomBoard.AddSubview(btnBomb);
			// Bomb shortcut: ignored after game over. Otherwise it sets the drag mode, closes the
			// tools popup and opens the colour picker for tool 1. Its enabled state is kept by the
			// timer.
			btnBomb.TouchUpInside += (sender, e) => {
				if(Model.GameOver) return;
				Controller.DragMode = GameController.DragModeEnum.Bomb;
				overlay.Hidden = true;
				toolDlg.Hidden = true;
				ShowUseToolsPopup(1);
			};
			
			btnPencil = UIButton.FromType(UIButtonType.Custom);
			// Right-aligned in the 200-wide strip: 200 − 1 − 44 − 7 puts the pencil at x 148.
			btnPencil.Frame = new RectangleF(200-1-44-7,8,44,40);
			btnPencil.SetBackgroundImage(UIImage.FromFile("Images/pencil.png"), UIControlState.Normal);
			btnPencil.SetBackgroundImage(UIImage.FromFile("Images/pencil_d.png"), UIControlState.Disabled);
			bottomBoard.AddSubview(btnPencil);
			btnPencil.TouchUpInside += (sender, e) => {
				if(Model.GameOver) return;
				Controller.DragMode = GameController.DragModeEnum.Can;
				overlay.Hidden = true;
				toolDlg.Hidden = true;
				ShowUseToolsPopup(2);
			};
			
			// Progress bars under each tool. The timer sets their width as a fraction of 30 units
			// while a tool is building up.
			imgBottomGreenBar1 = new UIImageView(new RectangleF(14f,imgBottomBoard.Frame.Height - 12,30,4));
			imgBottomGreenBar1.Image = UIImage.FromFile("Images/greenbar.png");
			bottomBoard.AddSubview(imgBottomGreenBar1);
			imgBottomGreenBar2 = new UIImageView(new RectangleF(imgBottomBoard.Frame.Width - 30f - 14,imgBottomBoard.Frame.Height - 12,30,4));
			imgBottomGreenBar2.Image = UIImage.FromFile("Images/greenbar.png");
			bottomBoard.AddSubview(imgBottomGreenBar2);
			
			lbElapsed = new UILabel(new RectangleF(48,18,110,30));
			lbElapsed.Text = "";
			lbElapsed.Font = UIFont.FromName(Helper.GameFontName, 18);
			lbElapsed.TextColor = Helper.GameTextColor;
			lbElapsed.TextAlignment = UITextAlignment.Center;
			lbElapsed.BackgroundColor = UIColor.Clear;
			bottomBoard.AddSubview(lbElapsed);
			
			infoBoard = new UIView();
			// Info panel shares the button row's top edge on the left side and stays hidden until
			// a challenge game is active.
			infoBoard.Frame = new RectangleF(2,y,134,64+1);
			infoBoard.Hidden = true;
			View.AddSubview(infoBoard);
			
			imgInfoBoard = new UIImageView(new RectangleF(0f,0f,134,65));
			imgInfoBoard.Image = UIImage.FromFile("Images/infoboard.png");
			infoBoard.AddSubview(imgInfoBoard);

			lbInfo1 = new UILabel(new RectangleF(6,5,125,20));
			lbInfo1.Text = Translations.MSG("game_thisischallenge").ToUpper();
			lbInfo1.Font = UIFont.FromName(Helper.GameFontName, 13);
			lbInfo1.TextColor = Helper.GameTextColor;
			lbInfo1.BackgroundColor = UIColor.Clear;
			infoBoard.AddSubview(lbInfo1);
			
			lbInfo2 = new UILabel(new RectangleF(6,22,125,20));
			lbInfo2.Text = Translations.MSG("game_topscoreby").ToUpper();
			lbInfo2.Font = UIFont.FromName(Helper.GameFontName, 13);
			lbInfo2.TextColor = Helper.GameTextColor;
			lbInfo2.BackgroundColor = UIColor.Clear;
			infoBoard.AddSubview(lbInfo2);
			
			lbInfo3 = new UILabel(new RectangleF(6,39,125,20));
			lbInfo3.Text = "";
			lbInfo3.TextAlignment = UITextAlignment.Center;
			lbInfo3.Font = UIFont.FromName(Helper.GameFontName, 13);
			lbInfo3.TextColor = Helper.GameTextColor;
			lbInfo3.BackgroundColor = UIColor.Clear;
			infoBoard.AddSubview(lbInfo3);
			
			adContainer = new UIView();
			// Ad strip, 50 units high, positioned from the view height; PutAdsToWindow checks
			// bottomBoard against its top.
			adContainer.Frame = new RectangleF(0,View.Frame.Height+22-50,320,50);

			View.AddSubview(adContainer);

			// Order matters: BuildToolsPopup sizes its background from gameOverDlg.Frame, so
			// BuildGameOver must run first.
			BuildGameOver();
			BuildToolsPopup();
			BuildUseToolsPopup();
			BuildSettingsPopup();
			
			UILabel lbAlertToolTitle;
			UIImageView imgAlertTool;
			// The banner alert uses the overload without a button; its text label is widened to
			// the full 280 and centred.
			alertTool = Helper.BuildAlert(new RectangleF(20,100,280,80), out lbAlertToolTitle, out lbAlertTool, out imgAlertTool);
			lbAlertTool.Frame = new RectangleF(0,30,280,30);
			lbAlertTool.TextAlignment = UITextAlignment.Center;
			alertTool.Hidden = true;
			View.AddSubview(alertTool);
			
			// The overlay is added after the popups, so it lies above them in z-order. Each show
			// method must therefore bring the overlay forward before its dialog.
			overlay = UIButton.FromType(UIButtonType.Custom);
			overlay.Frame = View.Frame;
			overlay.UserInteractionEnabled = true;
			View.AddSubview(overlay);
			overlay.Hidden = true;
			// Click sound disabled on the overlay because it exists only to take taps while a
			// popup is open.
			overlay.button.SoundEffectsEnabled = false;
			
			Controller.SoundPlayer += GameSoundPlayer;

			// A game is started and its level set here. OnResume repeats this and may then replace
			// it with the saved "LastGame" state. Guests always get level 3.
			Controller.StartNew();
			
			if (BLService.login == null) {
				Controller.SetLevel(3,true);
			} else {
				Controller.SetLevel(BLService.login.StartLevel, true);
			}
			
			overlay.Hidden = true;
			toolDlg.Hidden = true;
			settingsDlg.Hidden = true;
			useToolDlg.Hidden = true;
			
			// The spinner is built only once and remains visible until the bitmap thread in
			// OnResume hides it.
			if(waitView == null) {
				waitView = Helper.BuildWaitView(new RectangleF(0,0,320,View.Frame.Height));
				View.AddSubview(waitView);
			}
			waitView.Hidden = false;
			waitView.StartAnimating();
			
			// Ads are always on for guests; for signed-in users they follow the stored "AdsStatus"
			// flag, which is "1" when on.
			Controller.AdsStatus = (BLService.login == null) || Helper.ReadSetting("AdsStatus") == "1";
			
			if(Controller.AdsStatus) {
				PutAdsToWindow();
			}
			
			// The handler is attached only here; OnResume just restarts the timer. At 40 ms the
			// timer ticks 25 times per second.
			timer.Elapsed += new ElapsedEventHandler(timer_Elapsed); // what to do  
			timer.Interval = 40; // do it every 40 ms
			timer.Start();

		}
		
		/// <summary>
		/// Restarts play. In a non-challenge game with at least 3 moves it first shows a newly
		/// built confirmation, and only OK restarts and clears "LastGame"; with 2 moves it restarts
		/// at once. For a challenge it then refreshes the challenge data in the background.
		/// </summary>
		void StartNewGame() {
			if (Model.Moves >= 3 && Model.GameType != GameType.Challenge) {
				UILabel lbNewGameAlertTitle, lbNewGameAlertMessage;
				UIImageView imgNewGameAlert;
				// A new alert and new handlers are created on every call and added to View.
				newgameAlert = Helper.BuildAlert(new RectangleF(20,100,280,220),out lbNewGameAlertTitle, out lbNewGameAlertMessage, out imgNewGameAlert, out btnNewGameOk, out btnNewGameCancel);
				newgameAlert.Hidden = false;
				View.AddSubview(newgameAlert);
				lbNewGameAlertTitle.Text = Translations.MSG("game_warning");
				lbNewGameAlertMessage.Text = Translations.MSG("game_losescore");
				btnNewGameOk.SetTitle(Translations.MSG("OK"), UIControlState.Normal);
				btnNewGameCancel.SetTitle(Translations.MSG("Cancel"), UIControlState.Normal);
				btnNewGameOk.TouchUpInside += (sender, ev) => {
					overlay.Hidden = true;
					newgameAlert.Hidden = true;
					Controller.StartNew();
					Helper.SaveSettings("LastGame","");
				};
				btnNewGameCancel.TouchUpInside += (sender, ev) => {
					overlay.Hidden = true;
					newgameAlert.Hidden = true;
				};
			} else {
				Controller.StartNew();
				Helper.SaveSettings("LastGame","");
			}
			// This test runs as soon as the confirmation is shown or the game restarted, not when
			// OK is tapped. The confirmation path is only taken for non-challenge games.
			if(Model.GameType == GameType.Challenge) {
				// Worker thread so the network refresh does not block the UI. A failure shows a
				// connection alert, yet the info panel and spinner are still updated afterwards.
				ThreadStart tsSaveChallenge = () => {
					InvokeOnMainThread(()=>{
						waitView.Hidden = false;
						waitView.StartAnimating();
					});
					try {
						Controller.RefreshChallengeData();
					} catch {
						this.InvokeOnMainThread(()=>{
							UIAlertView v = new UIAlertView("",Translations.MSG("connection_error"),null,Translations.MSG("OK"));
							v.Show(this);
						});
					}
					InvokeOnMainThread(()=>{
						// Re-checked after the refresh, since it decides whether the info panel is
						// shown with the leader name and top score.
						if(Model.GameType == GameType.Challenge) {
							infoBoard.Hidden = false;
							lbInfo3.Text = Controller.ChallengeLeaderName + "  " + Model.ChallengeTopScore;
						} else {
							infoBoard.Hidden = true;	
						}
						waitView.Hidden = true;
						waitView.StopAnimating();
					});
				};
				Thread t = new Thread(tsSaveChallenge); t.Start();
			} else {
				infoBoard.Hidden = true;
			}
		}

		/// <summary>
		/// Creates the banner only on the first call, centres it in adContainer and starts loading
		/// an ad. Every call then re-decides whether the tools strip fits above the ad strip.
		/// </summary>
		void PutAdsToWindow() {
			if (adViewWindow == null) {
		        // Create an ad.
		        adViewWindow = new AdView(this, AdSize.Banner, admobId);
		        RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
		        layoutParams.AddRule (LayoutRules.CenterInParent);
		        adViewWindow.LayoutParameters = layoutParams;
				adContainer.AddView(adViewWindow);
				AdRequest adRequest = new AdRequest();
	            adViewWindow.LoadAd(adRequest);
				adContainer.BringChildToFront(adViewWindow);
				// Each ad click counts in Model.AdsClicked; for the first 10 clicks the
				// Controller's tool availability is recalculated 7 times as a reward.
				adViewWindow.PresentScreen += (s,e) => {
		            Model.AdsClicked++;
		            Utility.AddToTextLog("adViewWindow.Click");
		            if(Model.AdsClicked<=10) 
		            {
			            for(int i=0;i<7;i++)
			            	Controller.CalculateToolsAvailable();
			        }
		        };
		    }
		    RectangleF rBoard = bottomBoard.Frame;
		    // bottomBoard stays visible only if its bottom edge lies above the ad strip's top;
		    // otherwise it is hidden behind the banner area.
		    if(rBoard.Bottom < adContainer.Frame.Top) {
		    	bottomBoard.Hidden = false;
		    } else {
		    	bottomBoard.Hidden = true;	
		    }
		}
		
		/// <summary>
		/// Disposes the banner and nulls the field so a later PutAdsToWindow builds a new one. The
		/// tools strip is shown again unconditionally.
		/// </summary>
		void RemoveAdFromWindow() {
			if (adViewWindow != null) {
				adContainer.RemoveView(adViewWindow);
				adViewWindow.Dispose();
				adViewWindow = null;
			}
			bottomBoard.Hidden = false;
		}
		
		/// <summary>
		/// If the buy, settings, colour-picker or tools popup is open, Back closes all of them,
		/// clears the drag mode and consumes the press. buyDlg is null until BuildBuyTool runs,
		/// hence its null checks. The game-over and level popups are not included, so Back then
		/// leaves the screen.
		/// </summary>
		public override void OnBackPressed ()
		{
			if(buyDlg != null && !buyDlg.Hidden
				|| !settingsDlg.Hidden
				|| !useToolDlg.Hidden
				|| !toolDlg.Hidden
				) {
				Controller.DragMode = GameController.DragModeEnum.None;
				overlay.Hidden = true;
				waitView.Hidden = true;
				
				if(buyDlg != null) buyDlg.Hidden = true;
				
				settingsDlg.Hidden = true;
				useToolDlg.Hidden = true;
				toolDlg.Hidden = true;
				return;
			} else {
				base.OnBackPressed();
			}
			
		}

		/// <summary>
		/// Removes the board control and releases it; gameView is null until the next OnResume
		/// builds a new one.
		/// </summary>
		protected override void OnPause ()
		{
			
			this.gameView.Visibility = ViewStates.Gone;
			
			this.View.RemoveView(gameView);
			gameView.Stop();
			gameView.Dispose();
			gameView = null;
			
			
			base.OnPause ();
			
		}
		
		protected override void OnDestroy ()
		{
			// The billing connection only exists if the buy popup was opened.
			if(m_service != null) {
				m_service.Dispose();
				m_service = null;
			}
			timer.Stop();
			timer = null;
			
			base.OnDestroy ();
		}
		
		/// <summary>
		/// Persists the start level and the game. A finished game clears "LastGame"; otherwise
		/// bouncing is stopped before Model.Serialize so the saved state has no running animation.
		/// Then the timer stops and both audio players are disposed.
		/// </summary>
		protected override void OnStop ()
		{
			if(BLService.login != null) {
				Helper.SaveSettings("StartLevel",BLService.login.StartLevel.ToString());
			}
			
			if(Model.GameOver) {
				Helper.SaveSettings("LastGame","");
			} else {
				Controller.StopBouncing();
				Helper.SaveSettings("LastGame",Model.Serialize());
			}
			// Make sure we stop playing this track
			timer.Stop();
			// musicPlayer and player are recreated in OnResume, so they are null from here until
			// then.
			musicPlayer.Stop();
			musicPlayer.Dispose();
			musicPlayer = null;
			player.Dispose();
			player = null;
			
			base.OnStop ();
		}
		
		/// <summary>
		/// Rebuilds what OnPause and OnStop released. It creates the board at the scaled offset (2,
		/// 46), reloads preferences, restores the saved game if any, recreates the audio players,
		/// and loads bitmaps and music on worker threads.
		/// </summary>
		protected override void OnResume() {
			this.boardFake.Invalidate();
			
			gameView = new GameUIControl(this.BaseContext,null);
			float w = UIView.ScreenKx * 316;
			// Board size in device pixels, square, the same 316-unit side used for boardFake;
			// margins are scaled the same way.
			Android.Widget.RelativeLayout.LayoutParams layoutParams = new Android.Widget.RelativeLayout.LayoutParams((int)w, (int)w);
			layoutParams.LeftMargin = (int)(2 * UIView.ScreenKx);
			layoutParams.TopMargin = (int)(46 * UIView.ScreenKy);
			gameView.LayoutParameters = layoutParams;
			// Kept invisible until LoadBitmaps completes on the worker thread below.
			gameView.Visibility = ViewStates.Invisible;
			
			gameView.RegisterController(Controller);
    		this.View.MainLayout.AddView(gameView);
    		
    		string s;
    		// A stored "1" turns the option on and "0" turns it off; an empty value keeps the
    		// current value.
    		s = Helper.ReadSetting("SoundEffects"); if(s != "") SoundEffects = int.Parse(s) > 0;
    		s = Helper.ReadSetting("PlayMusic"); if(s != "") PlayMusic = int.Parse(s) > 0;
    		if (BLService.login != null) {
    			BLService.login.StartLevel = int.Parse("0" + Helper.ReadSetting("StartLevel", "2"));
			}
    		s = Helper.ReadSetting("LastGame");
    		
    		// Level is set before the state is restored so that a saved game, if present, wins
    		// over the default start level.
    		if (BLService.login == null) {
				Controller.SetLevel(3,true);
			} else {
				Controller.SetLevel(BLService.login.StartLevel, true);
			}
    		
    		if(s != "") {
    			Controller.StartState(s);
    		} else {
	    		Controller.StartNew();
    		}
    		
    		lbLevel.Text = Translations.MSG("game_level" + Model.Level);
			
			player = new SoundPlayer();
			musicPlayer = new MusicPlayer();
			musicPlayer.FinishedPlaying += TrackFinished;
			
			if(Model.GameType == GameType.Challenge) {
				infoBoard.Hidden = false;
				lbInfo3.Text = Controller.ChallengeLeaderName + "  " + Model.ChallengeTopScore;
			} else {
				infoBoard.Hidden = true;	
			}
			
			// The thread keeps the view it was started for: OnPause may drop gameView meanwhile.
			GameUIControl loading = gameView;
			// Bitmaps load off the UI thread. Exceptions from the final UI step are caught and
			// ignored, so a failure leaves the spinner as it was.
			ThreadStart tsLoadBitmaps = () => {
				loading.LoadBitmaps();
				InvokeOnMainThread(()=>{
					try{
						waitView.Hidden = true;
						waitView.StopAnimating();
						loading.Visibility = ViewStates.Visible;
					} catch {}
				});
			};
			new Thread(tsLoadBitmaps).Start();
			
			// The Elapsed handler was attached in OnCreate, so a non-null timer only needs Start.
			if(timer != null) 
	    		timer.Start();
    		else {
				timer.Elapsed += new ElapsedEventHandler(timer_Elapsed); // what to do  
				timer.Interval = 40; // do it every 40 ms
				timer.Start();
    		}
    		
    		// Music files are checked and downloaded on a worker thread; CheckMusicDownload itself
    		// sleeps 3 seconds first.
    		ThreadStart tsDownMusic = () => {
				CheckMusicDownload();
			};
			new Thread(tsDownMusic).Start();
    		
    		base.OnResume();
		}
		
		/// <summary>
		/// Splits seconds into hours, minutes and seconds. For example 3725 gives hh 1, mm (3725 −
		/// 3600) / 60 = 2, ss 5, shown as "01:02:05".
		/// </summary>
		private String ElapsedSecondsAsString(int elapsed)
		{
			
			int seconds = elapsed;
			int hh = seconds / (60 * 60);
			int mm = (seconds - hh * 60 * 60) / 60;
			int ss = seconds - hh * 60 * 60 - mm * 60;
			return  string.Format("{0:D02}:{1:D02}:{2:D02}", hh, mm, ss);
		}
		
		/// <summary>
		/// Runs on a timer thread. It advances the Controller, then applies each pending UI request
		/// on the UI thread and clears that request flag, so each request is acted on once.
		/// </summary>
		private void timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			Controller.Step();
			RunOnUiThread(() => {
				// The label is rewritten only when the whole-second count changes, not on every 40
				// ms tick.
				if(lastElapsed != Model.Elapsed) {
					lbElapsed.Text = ElapsedSecondsAsString(Model.Elapsed);
					lastElapsed = Model.Elapsed;
				}
				if(Controller.RequestUIScoreUpdate) {
					lbScore.Text = Model.Score.ToString("D06");
					Controller.RequestUIScoreUpdate = false;
				}
				// A move changed: refresh the move count, recompute both tool buttons and progress
				// bars, and persist the game.
				if(Controller.RequestUIMovesUpdate) {
					lbMoves.Text = Translations.MSG("game_moves") + " " + Model.Moves;
					Controller.RequestUIMovesUpdate = false;
					
					// Bomb unusable when none are ready, a signed-in user owns none, or a guest
					// has used 2. The bar shows Tool1Accumulate out of 80 over 30 units, so 40
					// gives 0.5 and a width of 15. It is hidden again when ownership or the guest
					// cap blocks use.
					if(Model.Tool1Available-Model.Tool1Used==0
						|| (BLService.login != null && (BLService.login.Tools1) <= 0)
						|| (BLService.login == null && Model.Tool1Used>=2)
						) {
						float perc = (((float)Model.Tool1Accumulate) / 80f);
						imgBottomGreenBar1.Frame = new RectangleF(imgBottomGreenBar1.Frame.X,imgBottomGreenBar1.Frame.Y,perc*30,imgBottomGreenBar1.Frame.Height);
						imgBottomGreenBar1.Hidden = false;
						if((BLService.login != null && (BLService.login.Tools1) <= 0)
						|| (BLService.login == null && Model.Tool1Used>=2)) {
							imgBottomGreenBar1.Hidden = true;
						}
						
						btnBomb.Enabled = false;
					} else {
						imgBottomGreenBar1.Hidden = true;
						btnBomb.Enabled = true;
					}
					
					// Same rule for the can with a threshold of 43 and a guest cap of 4; for
					// example 43 accumulated fills the full 30 units.
					if(Model.Tool2Available-Model.Tool2Used==0
						|| (BLService.login != null && (BLService.login.Tools2) <= 0)
						|| (BLService.login == null && Model.Tool2Used>=4)
						) {
						float perc = (((float)Model.Tool2Accumulate) / 43f);
						imgBottomGreenBar2.Frame = new RectangleF(imgBottomGreenBar2.Frame.X,imgBottomGreenBar2.Frame.Y,perc*30,imgBottomGreenBar2.Frame.Height);
						imgBottomGreenBar2.Hidden = false;
						if((BLService.login != null && (BLService.login.Tools2) <= 0)
						|| (BLService.login == null && Model.Tool2Used>=4)) {
							imgBottomGreenBar2.Hidden = true;
						}
						
						btnPencil.Enabled = false;
					} else {
						imgBottomGreenBar2.Hidden = true;
						btnPencil.Enabled = true;
					}
					
					// The game is saved to "LastGame" after every move, not only in OnStop.
					Helper.SaveSettings("LastGame",Model.Serialize());
				}
				if(Controller.RequestUILevelUpdate) {
	    			lbLevel.Text = Translations.MSG("game_level" + Model.Level);
	    			// Level 0 uses its own message; both formats receive the level name,
	    			// Model.Align and Model.Balls. Levels below 2 show the align-4 help image and
	    			// others the align-5 image.
	    			if(Model.Level == 0)
	    				lbLevaAlertText.Text = string.Format(Translations.MSG("game_newlevel0"), lbLevel.Text, Model.Align, Model.Balls);
	    			else
	    				lbLevaAlertText.Text = string.Format(Translations.MSG("game_newlevel1"), lbLevel.Text, Model.Align, Model.Balls);
	    			if(Model.Level < 2)	
						ivLevelAlert.Image = UIImage.FromFile("Images/help_align4.png");
					else
						ivLevelAlert.Image = UIImage.FromFile("Images/help_align5.png");
					
    				ivLevelAlert.Frame = new RectangleF(105,160,70,70);
	    			overlay.Hidden = false;
	    			overlay.BringToFront();
	    			levelAlert.Hidden = false;
	    			levelAlert.BringToFront();
	    			Controller.RequestUILevelUpdate = false;
	    		}
				// Preview files are named from the colour index plus one, so Next[0] = 0 loads
				// "GameImages/1_n_1.png".
				if(Controller.InvNext) {
    				Controller.InvNext = false;
    				imgNext1.Image = UIImage.FromFile("GameImages/"+(Model.Next[0]+1)+"_n_1.png");
    				imgNext2.Image = UIImage.FromFile("GameImages/"+(Model.Next[1]+1)+"_n_1.png");
    				if(Model.Balls > 2)
    					imgNext3.Image = UIImage.FromFile("GameImages/"+(Model.Next[2]+1)+"_n_1.png");
    				else
    					imgNext3.Image = null;
    			}
    			// Enabled is written only when it must change, so the 25 ticks per second leave
    			// the button alone otherwise.
    			if(Controller.CanUndo()) {
					if(!btnUndo.Enabled) {
						btnUndo.Enabled = true;
					}
				} else {
					if(btnUndo.Enabled) {
						btnUndo.Enabled = false;
					}	
				}
    			// The game-over popup opens once; while it is visible, later ticks skip it, and
    			// tool and score banners are not shown after game over.
    			if(Model.GameOver) {
    				if(gameOverDlg.Hidden) ShowGameOverPopup();
    			} else {
    				// If both tool flags are set, the tool-1 text is shown and both flags are
    				// cleared.
    				if(Controller.RequestUITool1Added || Controller.RequestUITool2Added) {
	    				if(Controller.RequestUITool1Added) 
	    					lbAlertTool.Text = Translations.MSG("game_tool1added");
	    				else
	    					lbAlertTool.Text = Translations.MSG("game_tool2added");
	    				Controller.RequestUITool1Added	= false;
	    				Controller.RequestUITool2Added = false;
	    				alertTool.Hidden = false;
	    				View.BringSubviewToFront(alertTool);
	    				
	    				// The banner is hidden about 1 s later from a sleeping worker thread that
	    				// posts back to the UI thread.
	    				ThreadStart tsHideAlert = () => {
							try {
								Thread.Sleep(1000);
								InvokeOnMainThread(()=>{
									alertTool.Hidden = true; 
								});
							} catch {}
						};
						new Thread(tsHideAlert).Start();
	    				
	    			} else if(Controller.RequestUIExtraScore) {
	    				Controller.RequestUIExtraScore = false;
	    				lbAlertTool.Text = string.Format(Translations.MSG("game_extraspeedscore"), Controller.ExtraScore);
	    				alertTool.Hidden = false;
	    				View.BringSubviewToFront(alertTool);
	    				
	    				ThreadStart tsHideAlert = () => {
							try {
								Thread.Sleep(1000);
								InvokeOnMainThread(()=>{
									alertTool.Hidden = true; 
								});
							} catch {}
						};
						new Thread(tsHideAlert).Start();
	    			}
    			}
			});
		}
		
		/// <summary>
		/// Handler for Controller.SoundPlayer. It does nothing when effects are off or when player
		/// is null between OnStop and OnResume.
		/// </summary>
		public void GameSoundPlayer(GameController.GameSoundEnum soundCode)
		{
        	if(SoundEffects && player != null)
        	{
			    player.PlayAsync(soundCode);
        	}
		}

		/// <summary>
		/// Runs on a worker thread. It waits 3 s and makes sure the music folder exists. Then, for
		/// t1…t17 in order, it downloads any missing file, stopping at the first failed download,
		/// and raises tracksDownloaded as it goes. Music starts as soon as a track is available.
		/// Example: with t1 and t2 present and t3 failing, the count ends at 2. Any exception
		/// resets the count to 0.
		/// </summary>
		public void CheckMusicDownload()
		{
			if(!PlayMusic) return;
			// wait a little
			System.Threading.Thread.Sleep(3000);
			try {
				string path = System.IO.Path.Combine(Helper.MusicFolder, "music");
				Console.WriteLine("MUSIC PATH:" + path);
				if (!System.IO.Directory.Exists(path))
				{
					System.IO.Directory.CreateDirectory(path);
				}
				// Checked again because the preference can change during the 3 s sleep.
				if(PlayMusic) {
					// Tracks counted by an earlier run can start playing before the folder is
					// walked again.
					if(tracksDownloaded > 0) StartMusic();
					for(int i=1; i<=MUSICTRACKS; i++) {
						string name = "t" + i + ".mp3";
						if(!System.IO.File.Exists(path + "/" + name)) {
							Console.WriteLine("Starting download " + HttpSender.musicLink + "/" + name, path + "/" + name);
							if(HttpSender.DownloadRemoteFile(HttpSender.musicLink + "/" + name, path + "/" + name, "audio")) {
								Console.WriteLine("Downloaded " + name);
							} else {
								Console.WriteLine("Cannot download " + name);
								break;
							}
							
						}
						// Counts tracks present so far, whether already on disk or just
						// downloaded.
						tracksDownloaded = i;
						if(!musicPlaying) StartMusic();
					}
				}
			} catch(Exception Ex) {
				Console.WriteLine("CheckMusicDownload exception: " + Ex.Message);
				tracksDownloaded = 0;	
			}
		}

		public void Rebuild()
		{
			
		}
		
		/// <summary>
		/// Empty override; drawing is driven by the timer updates and by GameUIControl.
		/// </summary>
		public override void Render()
		{
			
		}
		
		/// <summary>
		/// Builds the game-over popup with a title, three text lines and four 40-unit buttons 5
		/// apart at y 100, 145, 190 and 235. It is added hidden; ShowGameOverPopup fills the texts.
		/// </summary>
		void BuildGameOver() {
			gameOverDlg = new UIView();
			gameOverDlg.Frame = new RectangleF(10,90,300,290);
			
			UIImageView imgBackgroundPopup = new UIImageView(new RectangleF(0f,0,gameOverDlg.Frame.Width,gameOverDlg.Frame.Height));
			imgBackgroundPopup.Image = UIImage.FromFile("Images/popover_back.png");
			gameOverDlg.AddSubview(imgBackgroundPopup);
			
			lbGameOverTitle = new UILabel(new RectangleF(10,10,280,27));
			
				lbGameOverTitle.BackgroundColor = Android.Graphics.Color.Transparent;
				lbGameOverTitle.TextAlignment = UITextAlignment.Center;
				lbGameOverTitle.ShadowColor = Helper.TitleShadowColor;
				lbGameOverTitle.ShadowOffset = new SizeF(0,-1.5f);
				
				lbGameOverTitle.ClipsToBounds = true;
			
			lbGameOverTitle.Font = UIFont.FromName(Helper.CondensedBoldFontName,17);
			
			lbGameOverTitle.TextColor = UIColor.White;
			gameOverDlg.AddSubview(lbGameOverTitle);
			
			lbGameOverLine1= new UILabel(new RectangleF(10,30,280,25));
			
				lbGameOverLine1.BackgroundColor = Android.Graphics.Color.Transparent;
				lbGameOverLine1.TextAlignment = UITextAlignment.Center;
				lbGameOverLine1.ShadowColor = Helper.TitleShadowColor;
				lbGameOverLine1.ShadowOffset = new SizeF(0,-1.5f);
				
				lbGameOverLine1.ClipsToBounds = true;
			
			lbGameOverLine1.Font = UIFont.FromName(Helper.CondensedBoldFontName,14);
			
			lbGameOverLine1.TextColor = UIColor.White;
			gameOverDlg.AddSubview(lbGameOverLine1);
			lbGameOverLine2= new UILabel(new RectangleF(10,50,280,25));
			
				lbGameOverLine2.BackgroundColor = Android.Graphics.Color.Transparent;
				lbGameOverLine2.TextAlignment = UITextAlignment.Center;
				lbGameOverLine2.ShadowColor = Helper.TitleShadowColor;
				lbGameOverLine2.ShadowOffset = new SizeF(0,-1.5f);
				
				lbGameOverLine2.ClipsToBounds = true;
			
			lbGameOverLine2.Font = UIFont.FromName(Helper.CondensedBoldFontName,14);
			
			lbGameOverLine2.TextColor = UIColor.White;
			gameOverDlg.AddSubview(lbGameOverLine2);
			lbGameOverLine3= new UILabel(new RectangleF(10,75,230,25));
			
				lbGameOverLine3.BackgroundColor = Android.Graphics.Color.Transparent;
				lbGameOverLine3.TextAlignment = UITextAlignment.Center;
				lbGameOverLine3.ShadowColor = Helper.TitleShadowColor;
				lbGameOverLine3.ShadowOffset = new SizeF(0,-1.5f);
				
				lbGameOverLine3.ClipsToBounds = true;
			
			lbGameOverLine3.Font = UIFont.FromName(Helper.CondensedBoldFontName,14);
			
			lbGameOverLine3.TextColor = UIColor.White;
			gameOverDlg.AddSubview(lbGameOverLine3);
			
			int topY = 100;
			int gap = 5;
			int dlgY = 40;
			int dlgWidth = 290;
			
			btnGameOverContinue = Helper.BuildFuzzlinesButton(new RectangleF(5,topY,dlgWidth,dlgY));
			topY += gap+dlgY;
			gameOverDlg.AddSubview(btnGameOverContinue);

			btnGameOverChallenge = Helper.BuildFuzzlinesButton(new RectangleF(5,topY,dlgWidth,dlgY));
			topY += gap+dlgY;
			gameOverDlg.AddSubview(btnGameOverChallenge);
			
			btnGameOverNew = Helper.BuildFuzzlinesButton(new RectangleF(5,topY,dlgWidth,dlgY));
			topY += gap+dlgY;
			gameOverDlg.AddSubview(btnGameOverNew);

			btnGameOverLeave = Helper.BuildFuzzlinesButton(new RectangleF(5,topY,dlgWidth,dlgY));
			topY += gap+dlgY;
			gameOverDlg.AddSubview(btnGameOverLeave);
			
			btnGameOverContinue.SetTitle(Translations.MSG("game_continue"), UIControlState.Normal);
			btnGameOverChallenge.SetTitle(Translations.MSG("game_challenge"), UIControlState.Normal);
			btnGameOverNew.SetTitle(Translations.MSG("game_startnew"), UIControlState.Normal);
			btnGameOverLeave.SetTitle(Translations.MSG("game_leave"), UIControlState.Normal);
			
			// Continue takes back the last move, which cleared the game-over state in the
			// Controller, and opens the tools popup.
			btnGameOverContinue.TouchUpInside += (sender, e) => {
				overlay.Hidden = true;
				gameOverDlg.Hidden = true;
				Controller.UndoLast();
				ShowToolsPopup();
			};
			
			// New game on a worker thread: save the finished game, start a new one, clear
			// "LastGame" and refresh challenge data. A failure shows the connection alert, but the
			// popup is still closed afterwards.
			btnGameOverNew.TouchUpInside += (sender, e) => {
				waitView.Hidden = false;
				waitView.StartAnimating();
				ThreadStart tsNewGame = () => {
					try {
						Controller.SaveFinishedGame();
						
						Controller.StartNew();
						Helper.SaveSettings("LastGame","");
						Controller.RefreshChallengeData();
					} catch {
						this.InvokeOnMainThread(()=>{
							UIAlertView v = new UIAlertView("",Translations.MSG("connection_error"),null,Translations.MSG("OK"));
							v.Show(this);
						});
					}
					InvokeOnMainThread(()=>{
						if(Model.GameType == GameType.Challenge) {
							infoBoard.Hidden = false;
							lbInfo3.Text = Controller.ChallengeLeaderName + "  " + Model.ChallengeTopScore;
						} else {
							infoBoard.Hidden = true;	
						}
						waitView.Hidden = true;
						waitView.StopAnimating();
						overlay.Hidden = true;
						gameOverDlg.Hidden = true;
						
					});
				};
				new Thread(tsNewGame).Start();
			};
			
			// Saves the finished game as a new challenge and navigates to "challenge/{id}/1". If
			// SaveAsNewChallenge throws, challengeID keeps its initial 0 and the navigation still
			// uses it.
			btnGameOverChallenge.TouchUpInside += (sender, e) => {
				overlay.Hidden = true;
				gameOverDlg.Hidden = true;
				waitView.Hidden = false;
				waitView.StartAnimating();
				int challengeID=0;
				    	
				ThreadStart tsStartNewChallenge = () => {
					try {
						challengeID = Controller.SaveAsNewChallenge();
						Controller.StartNew();
						Helper.SaveSettings("LastGame","");
					} catch {
						this.InvokeOnMainThread(()=>{
							UIAlertView v = new UIAlertView("",Translations.MSG("connection_error"),null,Translations.MSG("OK"));
							v.Show(this);
						});
					}
					InvokeOnMainThread(()=>{
						waitView.Hidden = true;
						waitView.StopAnimating();
						overlay.Hidden = true;
						gameOverDlg.Hidden = true;
						this.Navigate("challenge/"+challengeID+"/1");
					});
				};
				new Thread(tsStartNewChallenge).Start();
			};
			
			// Leaving saves the finished game first. Only on success does it close the popup and
			// go back; after an error the popup stays so the player can try again.
			btnGameOverLeave.TouchUpInside += (sender, e) => {
				waitView.Hidden = false;
				waitView.StartAnimating();
				
				    	
				ThreadStart tsGoBack = () => {
					bool waserror = false;
					try {
						Controller.SaveFinishedGame();
						Helper.SaveSettings("LastGame","");
					} catch {
						waserror = true;
						this.InvokeOnMainThread(()=>{
							UIAlertView v = new UIAlertView("",Translations.MSG("connection_error"),null,Translations.MSG("OK"));
							v.Show(this);
						});
					}
					InvokeOnMainThread(()=>{
						waitView.Hidden = true;
						waitView.StopAnimating();
						if(!waserror) {
							overlay.Hidden = true;
							gameOverDlg.Hidden = true;
							OnBackPressed();
						}
					});
				};
				new Thread(tsGoBack).Start();
			};
			
			gameOverDlg.Hidden = true;
			View.AddSubview(gameOverDlg);
		}
		
		/// <summary>
		/// Fills the game-over texts from the Model and the login, then shows the popup above the
		/// overlay. Guests get a fixed high-score line.
		/// </summary>
		void ShowGameOverPopup() {
			lbGameOverTitle.Text = Translations.MSG("game_overtitle");
			
			lbGameOverLine1.Text = string.Format(Translations.MSG("game_yourscore"), Model.Score);
			if (BLService.login != null)
				lbGameOverLine2.Text = string.Format(Translations.MSG("game_yourhighscore"), BLService.login.HighScore);
			else
				lbGameOverLine2.Text = Translations.MSG("game_yourhighscore_guest");
			lbGameOverLine3.Text = Translations.MSG("game_options");

			// The second test decides the final state: the challenge button is enabled for every
			// game type except Challenge.
			if(Model.GameType == GameType.Normal) 
				btnGameOverChallenge.Enabled = true;
			else
				btnGameOverChallenge.Enabled = false;
			// Challenge
			if(Model.GameType == GameType.Challenge) 
				btnGameOverChallenge.Enabled = false;
			else
				btnGameOverChallenge.Enabled = true;
			
			overlay.Hidden = false;
			overlay.BringToFront();
			gameOverDlg.Hidden = false;
			gameOverDlg.BringToFront();
		}
		
		/// <summary>
		/// Builds the hidden tools popup. Its background takes gameOverDlg's size, so BuildGameOver
		/// must have run first.
		/// </summary>
		void BuildToolsPopup() {
			
			toolDlg = new UIView();
			toolDlg.Frame = new RectangleF(10,90,300,300);
			
			UIImageView imgBackgroundPopup = new UIImageView(new RectangleF(0f,0,gameOverDlg.Frame.Width,gameOverDlg.Frame.Height));
			imgBackgroundPopup.Image = UIImage.FromFile("Images/tools_popup.png");
			toolDlg.AddSubview(imgBackgroundPopup);
			
			lbToolTitle1 = new UILabel(new RectangleF(10,15,280,27));
			lbToolTitle1.BackgroundColor = UIColor.Clear;
			lbToolTitle1.TextAlignment = UITextAlignment.Left;
			lbToolTitle1.ShadowColor = Helper.TitleShadowColor;
			lbToolTitle1.ShadowOffset = new SizeF(0,-1.5f);
			lbToolTitle1.ClipsToBounds = true;
			lbToolTitle1.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName,17);
			lbToolTitle1.TextColor = UIColor.White;
			toolDlg.AddSubview(lbToolTitle1);
			lbToolOwned1 = new UILabel(new RectangleF(100,15,180,27));
			lbToolOwned1.BackgroundColor = UIColor.Clear;
			lbToolOwned1.TextAlignment = UITextAlignment.Right;
			lbToolOwned1.ShadowColor = Helper.TitleShadowColor;
			lbToolOwned1.ShadowOffset = new SizeF(0,-1.5f);
			lbToolOwned1.ClipsToBounds = true;
			lbToolOwned1.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName,15);
			lbToolOwned1.TextColor = UIColor.White;
			toolDlg.AddSubview(lbToolOwned1);
			
			lbToolUsed1 = new UILabel(new RectangleF(80,15+22,200,27));
			lbToolUsed1.BackgroundColor = UIColor.Clear;
			lbToolUsed1.TextAlignment = UITextAlignment.Right;
			lbToolUsed1.ShadowColor = Helper.TitleShadowColor;
			lbToolUsed1.ShadowOffset = new SizeF(0,-1.5f);
			lbToolUsed1.ClipsToBounds = true;
			lbToolUsed1.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName,15);
			lbToolUsed1.TextColor = UIColor.White;
			toolDlg.AddSubview(lbToolUsed1);
			
			lbToolReady1 = new UILabel(new RectangleF(70,15+22+18,210,27));
			lbToolReady1.BackgroundColor = UIColor.Clear;
			lbToolReady1.TextAlignment = UITextAlignment.Right;
			lbToolReady1.ShadowColor = Helper.TitleShadowColor;
			lbToolReady1.ShadowOffset = new SizeF(0,-1.5f);
			lbToolReady1.ClipsToBounds = true;
			lbToolReady1.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName,15);
			lbToolReady1.TextColor = UIColor.White;
			toolDlg.AddSubview(lbToolReady1);
			
			btnToolUseBomb = Helper.BuildFuzzlinesButton(new RectangleF(192,15+22+40,90,40));
			btnToolUseBomb.SetTitle(Translations.MSG("game_usenow"), UIControlState.Normal);
			// Guests get a prompt where -2 navigates to the root route; signed-in users with no
			// bombs get an explanation. Otherwise the popup closes and the colour picker opens for
			// the bomb.
			btnToolUseBomb.TouchUpInside += (sender, e) => {
				if( BLService.login == null ) {
					UIAlertView x = new UIAlertView("", Translations.MSG("game_guest_no_tools"), null, Translations.MSG("no"), new string[] { Translations.MSG("yes") });
					x.Clicked += (s, ev) => {
						if (ev.Which == -2)
							MXContainer.Navigate(null, "");
					};
					x.Show(this);
				} else if(BLService.login != null && BLService.login.Tools1 <= 0) {
					UIAlertView b = new UIAlertView("", Translations.MSG("game_nobombs") + "\n\n" + Translations.MSG("game_earntext"), null, Translations.MSG("OK"));
					b.Show(this);
				} else {
					Controller.DragMode = GameController.DragModeEnum.Bomb;
					overlay.Hidden = true;
					toolDlg.Hidden = true;
					ShowUseToolsPopup(1);
				}
			};
			toolDlg.AddSubview(btnToolUseBomb);
			
			lbToolTitle2 = new UILabel(new RectangleF(10,15+110,280,27));
			lbToolTitle2.BackgroundColor = UIColor.Clear;
			lbToolTitle2.TextAlignment = UITextAlignment.Left;
			lbToolTitle2.ShadowColor = Helper.TitleShadowColor;
			lbToolTitle2.ShadowOffset = new SizeF(0,-1.5f);
			lbToolTitle2.ClipsToBounds = true;
			lbToolTitle2.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName,17);
			lbToolTitle2.TextColor = UIColor.White;
			toolDlg.AddSubview(lbToolTitle2);
			lbToolOwned2 = new UILabel(new RectangleF(100,15+110,180,27));
			lbToolOwned2.BackgroundColor = UIColor.Clear;
			lbToolOwned2.TextAlignment = UITextAlignment.Right;
			lbToolOwned2.ShadowColor = Helper.TitleShadowColor;
			lbToolOwned2.ShadowOffset = new SizeF(0,-1.5f);
			lbToolOwned2.ClipsToBounds = true;
			lbToolOwned2.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName,15);
			lbToolOwned2.TextColor = UIColor.White;
			toolDlg.AddSubview(lbToolOwned2);
			
			lbToolUsed2 = new UILabel(new RectangleF(80,15+110+22,200,27));
			lbToolUsed2.BackgroundColor = UIColor.Clear;
			lbToolUsed2.TextAlignment = UITextAlignment.Right;
			lbToolUsed2.ShadowColor = Helper.TitleShadowColor;
			lbToolUsed2.ShadowOffset = new SizeF(0,-1.5f);
			lbToolUsed2.ClipsToBounds = true;
			lbToolUsed2.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName,15);
			lbToolUsed2.TextColor = UIColor.White;
			toolDlg.AddSubview(lbToolUsed2);
			
			lbToolReady2 = new UILabel(new RectangleF(70,15+110+22+18,210,27));
			lbToolReady2.BackgroundColor = UIColor.Clear;
			lbToolReady2.TextAlignment = UITextAlignment.Right;
			lbToolReady2.ShadowColor = Helper.TitleShadowColor;
			lbToolReady2.ShadowOffset = new SizeF(0,-1.5f);
			lbToolReady2.ClipsToBounds = true;
			lbToolReady2.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName,15);
			lbToolReady2.TextColor = UIColor.White;
			toolDlg.AddSubview(lbToolReady2);
			
			btnToolUseCan = Helper.BuildFuzzlinesButton(new RectangleF(192,15+110+22+40,90,40));
			btnToolUseCan.SetTitle(Translations.MSG("game_usenow"), UIControlState.Normal);
			toolDlg.AddSubview(btnToolUseCan);
			// Same flow for spray cans, checking Tools2 and opening the picker for tool 2.
			btnToolUseCan.TouchUpInside += (sender, e) => {
				if( BLService.login == null ) {
					UIAlertView x = new UIAlertView("", Translations.MSG("game_guest_no_tools"), null, Translations.MSG("no"), new string[] { Translations.MSG("yes") });
					x.Clicked += (s, ev) => {
						if (ev.Which == -2)
							MXContainer.Navigate(null, "");
					};
					x.Show(this);
				} else if(BLService.login != null && BLService.login.Tools2 <= 0) {
					UIAlertView b = new UIAlertView("", Translations.MSG("game_nocans") + "\n\n" + Translations.MSG("game_earntext"), null, Translations.MSG("OK"));
					b.Show(this);
				} else {
					Controller.DragMode = GameController.DragModeEnum.Can;
					overlay.Hidden = true;
					toolDlg.Hidden = true;
					ShowUseToolsPopup(2);
				}
			};
			
			btnToolClose = Helper.BuildFuzzlinesButton(new RectangleF(300-30,-4,30,30));
			btnToolClose.SetBackgroundImage(UIImage.FromFile("Images/cancel_button.png"), UIControlState.Normal);
			toolDlg.AddSubview(btnToolClose);
			// Closing clears any tool drag mode chosen before the popup was shown.
			btnToolClose.TouchUpInside += (sender, e) => {
				Controller.DragMode = GameController.DragModeEnum.None;
				overlay.Hidden = true;
				toolDlg.Hidden = true;
			};
			
			btnToolEarn = Helper.BuildFuzzlinesButton(new RectangleF(95,240,100,40));
			btnToolEarn.SetTitle(Translations.MSG("game_earn"), UIControlState.Normal);
			toolDlg.AddSubview(btnToolEarn);
			// Toggles ads. If they are on, they are switched off at once and "AdsStatus" is saved
			// as "0". If they are off, a confirmation where -2 saves "1" and shows the banner is
			// displayed.
			btnToolEarn.TouchUpInside += (sender, e) => {
				overlay.Hidden = true;
				useToolDlg.Hidden = true;
				if (Controller.AdsStatus) {
					Helper.SaveSettings("AdsStatus","0");
					Controller.AdsStatus = false;
					RemoveAdFromWindow();
				} else {
					UIAlertView b = new UIAlertView("", Translations.MSG("game_earntext") + "\n\n" + Translations.MSG("game_adstext"), null, Translations.MSG("no"), new string[] { Translations.MSG("yes") });
					b.Clicked += (s, ev) => {
						if (ev.Which == -2) 
						{
							Helper.SaveSettings("AdsStatus","1");
							Controller.AdsStatus = true;
							PutAdsToWindow();
						}
					};
					b.Show(this);
				}
				overlay.Hidden = true;
				toolDlg.Hidden = true;
			};
			
			btnToolBuy = Helper.BuildFuzzlinesButton(new RectangleF(192,240,90,40));
			btnToolBuy.SetTitle(Translations.MSG("game_buy"), UIControlState.Normal);
			toolDlg.AddSubview(btnToolBuy);
			// Closes the popup and shows a message instead of opening the store.
			btnToolBuy.TouchUpInside += (sender, e) => {
				overlay.Hidden = true;
				toolDlg.Hidden = true;
				UIAlertView u = new UIAlertView("",Translations.MSG("game_googleplayproblem"),null,Translations.MSG("OK"));
				u.Clicked += (s, ev) => {
				};
				u.Show(this);
			};
			
			toolDlg.Hidden = true;
			View.AddSubview(toolDlg);
		}
		
		/// <summary>
		/// Refreshes the tools popup before showing it. Ready counts are Available − Used, and a
		/// use button is disabled when that is 0. Guests see "?" for owned, and the guest-cap text
		/// replaces the ready line after 2 bombs or 4 cans.
		/// </summary>
		protected void ShowToolsPopup() {
			lbToolTitle1.Text = Translations.MSG("game_paintbombs");
			lbToolOwned1.Text = Translations.MSG("game_owned") + " " + ((BLService.login == null)?"?":BLService.login.Tools1.ToString());
			lbToolUsed1.Text = Translations.MSG("game_used") + " " + Model.Tool1Used;
			lbToolReady1.Text = Translations.MSG("game_ready") + " " + (Model.Tool1Available - Model.Tool1Used);
			lbToolTitle2.Text = Translations.MSG("game_spraycans");
			lbToolOwned2.Text = Translations.MSG("game_owned") + " " + ((BLService.login == null)?"?":BLService.login.Tools2.ToString());
			lbToolUsed2.Text = Translations.MSG("game_used") + " " + Model.Tool2Used;
			lbToolReady2.Text = Translations.MSG("game_ready") + " " + (Model.Tool2Available - Model.Tool2Used);
			if(Model.Tool1Available-Model.Tool1Used==0)
				btnToolUseBomb.Enabled = false;
			else
				btnToolUseBomb.Enabled = true;
			if(Model.Tool2Available-Model.Tool2Used==0)
				btnToolUseCan.Enabled = false;
			else
				btnToolUseCan.Enabled = true;
			if(BLService.login == null && Model.Tool1Used>=2) {
				lbToolReady1.Text = Translations.MSG("game_guestmaxused");
			}
			if(BLService.login == null && Model.Tool2Used>=4) {
				lbToolReady2.Text = Translations.MSG("game_guestmaxused");
			}
			// The earn button title reflects whether ads are currently on.
			if (Controller.AdsStatus) {
				btnToolEarn.SetTitle(Translations.MSG("game_earn_off"), UIControlState.Normal);
			} else {
				btnToolEarn.SetTitle(Translations.MSG("game_earn"), UIControlState.Normal);
			}
				
			// Overlay first, then the dialog, so the dialog ends up on top.
			overlay.Hidden = false;
			this.View.BringSubviewToFront(overlay);
			toolDlg.Hidden = false;
			this.View.BringSubviewToFront(toolDlg);
		}
		
		/// <summary>
		/// Builds the colour strip 18 units above the board bottom, using the same board-height
		/// formula as OnCreate. There are seven 40-unit buttons at x 6, 50, 94 … 270, stepping by
		/// 44.
		/// </summary>
		void BuildUseToolsPopup() {
			float gameH = UIView.ScreenKx * 316;
			int gameY = (int)(gameH/UIView.ScreenKy)+46;
			useToolDlg = new UIView();
			useToolDlg.Frame = new RectangleF(0,gameY-18,320,85);
			
			UIImageView imgBackgroundPopup = new UIImageView(new RectangleF(0f,0,320,85));
			imgBackgroundPopup.Image = UIImage.FromFile("Images/usetool_popup.png");
			useToolDlg.AddSubview(imgBackgroundPopup);
			
			lbUseToolTitle = new UILabel(new RectangleF(10,10,280,27));
				lbUseToolTitle.BackgroundColor = UIColor.Clear;
				lbUseToolTitle.TextAlignment = UITextAlignment.Center;
				lbUseToolTitle.ShadowColor = Helper.TitleShadowColor;
				lbUseToolTitle.ShadowOffset = new SizeF(0,-1.5f);
				lbUseToolTitle.ClipsToBounds = true;
			lbUseToolTitle.Font = UIFont.FromName(Helper.GameFontName,15);
			lbUseToolTitle.TextColor = UIColor.White;
			lbUseToolTitle.Text = Translations.MSG("game_selectcolor");
			useToolDlg.AddSubview(lbUseToolTitle);
			
			int bi=6, btnSize=40, btnSize2=40, dist = 4+btnSize, by=35;
			
			btnUseTool1 = Helper.BuildFuzzlinesButton(new RectangleF(bi,by,btnSize,btnSize2));
			btnUseTool1.SetBackgroundImage(UIImage.FromFile("Images/color1_button.png"), UIControlState.Normal);
			useToolDlg.AddSubview(btnUseTool1);
			// Each colour button closes the strip, clears the drag mode and starts the chosen tool
			// on the board with its colour number (1–7). It relies on gameView being non-null,
			// which holds only between OnResume and OnPause.
			btnUseTool1.TouchUpInside += (sender, e) => {
				useToolDlg.Hidden = true;
				Controller.DragMode = GameController.DragModeEnum.None;
				if(useTool == 1) gameView.StartBomb(1);
				if(useTool == 2) gameView.StartCan(1);
			};
			
			bi+=dist;
			btnUseTool2 = Helper.BuildFuzzlinesButton(new RectangleF(bi,by,btnSize,btnSize2));
			btnUseTool2.SetBackgroundImage(UIImage.FromFile("Images/color2_button.png"), UIControlState.Normal);
			useToolDlg.AddSubview(btnUseTool2);
			btnUseTool2.TouchUpInside += (sender, e) => {
				useToolDlg.Hidden = true;
				Controller.DragMode = GameController.DragModeEnum.None;
				if(useTool == 1) gameView.StartBomb(2);
				if(useTool == 2) gameView.StartCan(2);
			};
			
			bi+=dist;
			btnUseTool3 = Helper.BuildFuzzlinesButton(new RectangleF(bi,by,btnSize,btnSize2));
			btnUseTool3.SetBackgroundImage(UIImage.FromFile("Images/color3_button.png"), UIControlState.Normal);
			useToolDlg.AddSubview(btnUseTool3);
			btnUseTool3.TouchUpInside += (sender, e) => {
				useToolDlg.Hidden = true;
				Controller.DragMode = GameController.DragModeEnum.None;
				if(useTool == 1) gameView.StartBomb(3);
				if(useTool == 2) gameView.StartCan(3);
			};
			
			bi+=dist;
			btnUseTool4 = Helper.BuildFuzzlinesButton(new RectangleF(bi,by,btnSize,btnSize2));
			btnUseTool4.SetBackgroundImage(UIImage.FromFile("Images/color4_button.png"), UIControlState.Normal);
			useToolDlg.AddSubview(btnUseTool4);
			btnUseTool4.TouchUpInside += (sender, e) => {
				useToolDlg.Hidden = true;
				Controller.DragMode = GameController.DragModeEnum.None;
				if(useTool == 1) gameView.StartBomb(4);
				if(useTool == 2) gameView.StartCan(4);
			};
			
			bi+=dist;
			btnUseTool5 = Helper.BuildFuzzlinesButton(new RectangleF(bi,by,btnSize,btnSize2));
			btnUseTool5.SetBackgroundImage(UIImage.FromFile("Images/color5_button.png"), UIControlState.Normal);
			useToolDlg.AddSubview(btnUseTool5);
			btnUseTool5.TouchUpInside += (sender, e) => {
				useToolDlg.Hidden = true;
				Controller.DragMode = GameController.DragModeEnum.None;
				if(useTool == 1) gameView.StartBomb(5);
				if(useTool == 2) gameView.StartCan(5);
			};
			
			bi+=dist;
			btnUseTool6 = Helper.BuildFuzzlinesButton(new RectangleF(bi,by,btnSize,btnSize2));
			btnUseTool6.SetBackgroundImage(UIImage.FromFile("Images/color6_button.png"), UIControlState.Normal);
			useToolDlg.AddSubview(btnUseTool6);
			btnUseTool6.TouchUpInside += (sender, e) => {
				useToolDlg.Hidden = true;
				Controller.DragMode = GameController.DragModeEnum.None;
				if(useTool == 1) gameView.StartBomb(6);
				if(useTool == 2) gameView.StartCan(6);
			};
			
			bi+=dist;

			btnUseTool7 = Helper.BuildFuzzlinesButton(new RectangleF(bi,by,btnSize,btnSize2));
			btnUseTool7.SetBackgroundImage(UIImage.FromFile("Images/color7_button.png"), UIControlState.Normal);
			useToolDlg.AddSubview(btnUseTool7);
			btnUseTool7.TouchUpInside += (sender, e) => {
				useToolDlg.Hidden = true;
				Controller.DragMode = GameController.DragModeEnum.None;
				if(useTool == 1) gameView.StartBomb(7);
				if(useTool == 2) gameView.StartCan(7);
			};
			
			bi+=dist;
			
			btnUseToolCancel = Helper.BuildFuzzlinesButton(new RectangleF(320-30,-4,30,30));
			btnUseToolCancel.SetBackgroundImage(UIImage.FromFile("Images/cancel_button.png"), UIControlState.Normal);
			// Cancel just hides the strip and clears the drag mode; no tool is used.
			btnUseToolCancel.TouchUpInside += (sender, e) => {
				useToolDlg.Hidden = true;
				Controller.DragMode = GameController.DragModeEnum.None;
			};
			useToolDlg.AddSubview(btnUseToolCancel);
			
			
			useToolDlg.Hidden = true;
			View.AddSubview(useToolDlg);
		}
		
		/// <summary>
		/// Records which tool the colours apply to and raises the strip. It does not raise the
		/// overlay; callers hide the overlay and the tools popup first.
		/// </summary>
		protected void ShowUseToolsPopup(int tool) {
			useTool = tool;
			useToolDlg.Hidden = false;
			View.BringSubviewToFront(useToolDlg);
		}
		
		/// <summary>
		/// Builds the hidden settings popup: four rows 45 units apart at y 17, 62, 107 and 152,
		/// with controls at x 213 and the back arrows 40 units to their left.
		/// </summary>
		void BuildSettingsPopup() {
			
			settingsDlg = new UIView();
			settingsDlg.Frame = new RectangleF(30,175,260,200);
			
			UIImageView imgBackgroundPopup = new UIImageView(new RectangleF(0f,0,settingsDlg.Frame.Width,settingsDlg.Frame.Height));
			imgBackgroundPopup.Image = UIImage.FromFile("Images/settings_back.png");
			settingsDlg.AddSubview(imgBackgroundPopup);

			int left=14, width=140,height=40;
			int dist = 5+height;
			int top=17;
		
			lbSound = new UILabel(new RectangleF(left,top,width,height));
				lbSound.BackgroundColor = UIColor.Clear;
				lbSound.TextAlignment = UITextAlignment.Left;
				lbSound.ShadowColor = Helper.TitleShadowColor;
				lbSound.ShadowOffset = new SizeF(0,-1.5f);
				lbSound.ClipsToBounds = true;
			lbSound.Font = UIFont.FromName(Helper.GameFontName,15);
			lbSound.TextColor = UIColor.White;
			lbSound.Text = Translations.MSG("game_settings_sound");
			settingsDlg.AddSubview(lbSound);
			
			btnSound = Helper.BuildFuzzlinesButton(new RectangleF(width+left+5+54,top+3,32,30));
			
			settingsDlg.AddSubview(btnSound);
			// Flips sound effects and saves "1"/"0"; GameSoundPlayer reads the flag on each sound.
			btnSound.TouchUpInside += (sender, e) => {
				SoundEffects = !SoundEffects;
				if(SoundEffects)
					btnSound.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
				else
					btnSound.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
				Helper.SaveSettings("SoundEffects",SoundEffects?"1":"0");
			};
			
			top+=dist;
			lbMusic = new UILabel(new RectangleF(left,top,width,height));
				lbMusic.BackgroundColor = UIColor.Clear;
				lbMusic.TextAlignment = UITextAlignment.Left;
				lbMusic.ShadowColor = Helper.TitleShadowColor;
				lbMusic.ShadowOffset = new SizeF(0,-1.5f);
				lbMusic.ClipsToBounds = true;
			lbMusic.Font = UIFont.FromName(Helper.GameFontName,15);
			lbMusic.TextColor = UIColor.White;
			lbMusic.Text = Translations.MSG("game_settings_music");
			settingsDlg.AddSubview(lbMusic);
			
			btnMusic = Helper.BuildFuzzlinesButton(new RectangleF(width+left+5+54,top+3,32,30));
			
			settingsDlg.AddSubview(btnMusic);
			// Turning music on starts a download check on a worker thread and tries to play right
			// away, which only works if tracks were already counted. Turning it off stops the
			// player.
			btnMusic.TouchUpInside += (sender, e) => {
				PlayMusic = !PlayMusic;
				if(PlayMusic)
					btnMusic.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
				else
					btnMusic.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
				EnableDisableSettingsTrack();
				Helper.SaveSettings("PlayMusic",PlayMusic?"1":"0");
				if(PlayMusic) {
					ThreadStart tsDownMusic = () => {
						CheckMusicDownload();
					};
					new Thread(tsDownMusic).Start();
					StartMusic();
				} else {
					musicPlayer.Stop();
				}
			};
			
			top+=dist;
			lbTrack = new UILabel(new RectangleF(left,top,width,height));
				lbTrack.BackgroundColor = UIColor.Clear;
				lbTrack.TextAlignment = UITextAlignment.Left;
				lbTrack.ShadowColor = Helper.TitleShadowColor;
				lbTrack.ShadowOffset = new SizeF(0,-1.5f);
				lbTrack.ClipsToBounds = true;
			lbTrack.Font = UIFont.FromName(Helper.GameFontName,15);
			lbTrack.TextColor = UIColor.White;
			settingsDlg.AddSubview(lbTrack);
			
			
			btnTrackNext = Helper.BuildFuzzlinesButton(new RectangleF(width+left+5+54,top+3,32,30));
			btnTrackNext.SetBackgroundImage(UIImage.FromFile("Images/arrow_right.png"), UIControlState.Normal);
			btnTrackNext.SetBackgroundImage(UIImage.FromFile("Images/arrow_right_disabled.png"), UIControlState.Disabled);
			settingsDlg.AddSubview(btnTrackNext);
			// Moves to the next track up to tracksDownloaded, stores it as "lastTrack" and
			// restarts playback. StartMusic reads "lastTrack", so the saved value is what plays.
			btnTrackNext.TouchUpInside += (sender, e) => {
				if(MusicTrack<tracksDownloaded) MusicTrack++;
				lbTrack.Text = Translations.MSG("game_settings_track") + " " + MusicTrack;
				Helper.SaveSettings("lastTrack",MusicTrack.ToString());
				EnableDisableSettingsTrack();
				if(PlayMusic) {
					musicPlayer.Stop();
					StartMusic();
				}
			};
			
			btnTrackPrev = Helper.BuildFuzzlinesButton(new RectangleF(width+left+5+54-40,top+3,32,30));
			btnTrackPrev.SetBackgroundImage(UIImage.FromFile("Images/arrow_left.png"), UIControlState.Normal);
			btnTrackPrev.SetBackgroundImage(UIImage.FromFile("Images/arrow_left_disabled.png"), UIControlState.Disabled);
			settingsDlg.AddSubview(btnTrackPrev);
			// Moves back a track, never below 1, then saves and restarts as for the forward arrow.
			btnTrackPrev.TouchUpInside += (sender, e) => {
				if(MusicTrack>1) MusicTrack--;
				lbTrack.Text = Translations.MSG("game_settings_track") + " " + MusicTrack;
				Helper.SaveSettings("lastTrack",MusicTrack.ToString());
				EnableDisableSettingsTrack();
				if(PlayMusic) {
					musicPlayer.Stop();
					StartMusic();
				}
			};
			
			top+=dist;
			lbSettingsLevel = new UILabel(new RectangleF(left,top,width,height));
				lbSettingsLevel.BackgroundColor = UIColor.Clear;
				lbSettingsLevel.TextAlignment = UITextAlignment.Left;
				lbSettingsLevel.ShadowColor = Helper.TitleShadowColor;
				lbSettingsLevel.ShadowOffset = new SizeF(0,-1.5f);
				lbSettingsLevel.ClipsToBounds = true;
			lbSettingsLevel.Font = UIFont.FromName(Helper.GameFontName,15);
			lbSettingsLevel.TextColor = UIColor.White;
			settingsDlg.AddSubview(lbSettingsLevel);
			
			
			btnSettingsLevelNext = Helper.BuildFuzzlinesButton(new RectangleF(width+left+5+54,top+3,32,30));
			btnSettingsLevelNext.SetBackgroundImage(UIImage.FromFile("Images/arrow_right.png"), UIControlState.Normal);
			btnSettingsLevelNext.SetBackgroundImage(UIImage.FromFile("Images/arrow_right_disabled.png"), UIControlState.Disabled);
			settingsDlg.AddSubview(btnSettingsLevelNext);
			// Changes level only when the Controller allows it, then refreshes both level labels
			// and the arrow states.
			btnSettingsLevelNext.TouchUpInside += (sender, e) => {
				if(Controller.CanSetLevel(Model.Level+1))
					Controller.SetLevel(Model.Level+1,true);
				lbSettingsLevel.Text = Translations.MSG("game_settings_level") + " " + Translations.MSG("game_level" + Model.Level);
				lbLevel.Text = Translations.MSG("game_level" + Model.Level);
				EnableDisableSettingsLevel();
			};
			
			btnSettingsLevelPrev = Helper.BuildFuzzlinesButton(new RectangleF(width+left+5+54-40,top+3,32,30));
			btnSettingsLevelPrev.SetBackgroundImage(UIImage.FromFile("Images/arrow_left.png"),UIControlState.Normal);
			btnSettingsLevelPrev.SetBackgroundImage(UIImage.FromFile("Images/arrow_left_disabled.png"),UIControlState.Disabled);
			settingsDlg.AddSubview(btnSettingsLevelPrev);
			btnSettingsLevelPrev.TouchUpInside += (sender, e) => {
				if(Controller.CanSetLevel(Model.Level-1))
					Controller.SetLevel(Model.Level-1,true);
				lbSettingsLevel.Text = Translations.MSG("game_settings_level") + " " + Translations.MSG("game_level" + Model.Level);
				lbLevel.Text = Translations.MSG("game_level" + Model.Level);
				EnableDisableSettingsLevel();
			};
			
			top+=dist;
			btnSettingsCancel = Helper.BuildFuzzlinesButton(new RectangleF(230,-4,30,30));
			btnSettingsCancel.SetBackgroundImage(UIImage.FromFile("Images/cancel_button.png"),UIControlState.Normal);
			btnSettingsCancel.TouchUpInside += (sender, e) => {
				overlay.Hidden = true;
				settingsDlg.Hidden = true;
			};
			settingsDlg.AddSubview(btnSettingsCancel);
			
			settingsDlg.Hidden = true;
			View.AddSubview(settingsDlg);
		}
		
		
		/// <summary>
		/// Each arrow is enabled only when the Controller allows a level one step in its direction.
		/// </summary>
		private void EnableDisableSettingsLevel() {
			if(Controller.CanSetLevel(Model.Level-1))
				btnSettingsLevelPrev.Enabled = true;
			else
				btnSettingsLevelPrev.Enabled = false;
			if(Controller.CanSetLevel(Model.Level+1))
				btnSettingsLevelNext.Enabled = true;
			else
				btnSettingsLevelNext.Enabled = false;
		}
		
		/// <summary>
		/// With music on, the back arrow is off at track 1 and the forward arrow is off at the last
		/// counted track. For example, with 5 tracks at track 5, only the back arrow works. With
		/// music off, both arrows are off.
		/// </summary>
		private void EnableDisableSettingsTrack() {
			if(PlayMusic) {
				if(MusicTrack == 1)
					btnTrackPrev.Enabled = false;
				else
					btnTrackPrev.Enabled = true;
				if(MusicTrack == tracksDownloaded)
					btnTrackNext.Enabled = false;
				else
					btnTrackNext.Enabled = true;
			} else {
				btnTrackNext.Enabled = false;
				btnTrackPrev.Enabled = false;
			}
		}
		
		/// <summary>
		/// Syncs checkboxes, track text and arrows with the current state. The track label shows
		/// the no-music text while tracksDownloaded is 0.
		/// </summary>
		protected void ShowSettingsPopup() {
			overlay.Hidden = false;
			this.View.BringSubviewToFront(overlay);
			
			if(SoundEffects)
				btnSound.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
			else
				btnSound.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
			if(PlayMusic)
				btnMusic.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
			else
				btnMusic.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
			if(tracksDownloaded > 0)
				lbTrack.Text = Translations.MSG("game_settings_track") + " " + MusicTrack;
			else
				lbTrack.Text = Translations.MSG("game_nomusic");
			EnableDisableSettingsTrack();
			lbSettingsLevel.Text = Translations.MSG("game_settings_level") + " " + Translations.MSG("game_level" + Model.Level);
			EnableDisableSettingsLevel();
			
			settingsDlg.Hidden = false;
			this.View.BringSubviewToFront(settingsDlg);
		}
		
		/// <summary>
		/// Builds the hidden buy popup: three product rows 94 units apart (titles at y 15, 109,
		/// 203). Each buy button and the cancel button only close the popup.
		/// </summary>
		void BuildBuyTool() {
			buyDlg = new UIView();
			buyDlg.Frame = new RectangleF(10,90,300,290);
			
			UIImageView imgBackgroundPopup = new UIImageView(new RectangleF(0f,0,buyDlg.Frame.Width,buyDlg.Frame.Height));
			imgBackgroundPopup.Image = UIImage.FromFile("Images/buytools_popup.png");
			buyDlg.AddSubview(imgBackgroundPopup);
			
			int top = 94;
			int left = 100;
			
			lbBuyProd1 = new UILabel(new RectangleF(left,15,180,27));
			lbBuyProd1.BackgroundColor = UIColor.Clear;
			lbBuyProd1.TextAlignment = UITextAlignment.Left;
			lbBuyProd1.ShadowColor = Helper.TitleShadowColor;
			lbBuyProd1.ShadowOffset = new SizeF(0,-1.5f);
			lbBuyProd1.ClipsToBounds = true;
			lbBuyProd1.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName,17);
			lbBuyProd1.TextColor = UIColor.White;
			buyDlg.AddSubview(lbBuyProd1);
			lbBuyDesc1 = new UILabel(new RectangleF(20,45,280-20,54));
			lbBuyDesc1.BackgroundColor = UIColor.Clear;
			lbBuyDesc1.TextAlignment = UITextAlignment.Left;
			lbBuyDesc1.ShadowColor = Helper.TitleShadowColor;
			lbBuyDesc1.ShadowOffset = new SizeF(0,-1.5f);
			lbBuyDesc1.ClipsToBounds = true;
			lbBuyDesc1.Lines = 2;
			lbBuyDesc1.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName,14);
			lbBuyDesc1.TextColor = UIColor.FromRGB(238,238,238);
			buyDlg.AddSubview(lbBuyDesc1);
			
			btnBuyProd1 = Helper.BuildFuzzlinesButton(new RectangleF(192,13,90,40));
			btnBuyProd1.SetTitle(Translations.MSG("game_usenow"), UIControlState.Normal);
			btnBuyProd1.TouchUpInside += (sender, e) => {
				overlay.Hidden = true;
				buyDlg.Hidden = true;
			};
			buyDlg.AddSubview(btnBuyProd1);

			lbBuyProd2 = new UILabel(new RectangleF(left,lbBuyProd1.Frame.Top+top,280,27));
			lbBuyProd2.BackgroundColor = UIColor.Clear;
			lbBuyProd2.TextAlignment = UITextAlignment.Left;
			lbBuyProd2.ShadowColor = Helper.TitleShadowColor;
			lbBuyProd2.ShadowOffset = new SizeF(0,-1.5f);
			lbBuyProd2.ClipsToBounds = true;
			lbBuyProd2.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName,17);
			lbBuyProd2.TextColor = UIColor.White;
			buyDlg.AddSubview(lbBuyProd2);
			lbBuyDesc2 = new UILabel(new RectangleF(20,lbBuyDesc1.Frame.Top+top,280-20,54));
			lbBuyDesc2.BackgroundColor = UIColor.Clear;
			lbBuyDesc2.TextAlignment = UITextAlignment.Left;
			lbBuyDesc2.ShadowColor = Helper.TitleShadowColor;
			lbBuyDesc2.ShadowOffset = new SizeF(0,-1.5f);
			lbBuyDesc2.ClipsToBounds = true;
			lbBuyDesc2.Lines = 2;
			lbBuyDesc2.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName,14);
			lbBuyDesc2.TextColor = UIColor.FromRGB(238,238,238);
			buyDlg.AddSubview(lbBuyDesc2);
						
			btnBuyProd2 = Helper.BuildFuzzlinesButton(new RectangleF(192,btnBuyProd1.Frame.Top+top,90,40));
			btnBuyProd2.SetTitle(Translations.MSG("game_usenow"), UIControlState.Normal);
			buyDlg.AddSubview(btnBuyProd2);
			btnBuyProd2.TouchUpInside += (sender, e) => {
				overlay.Hidden = true;
				buyDlg.Hidden = true;
			};

			lbBuyProd3 = new UILabel(new RectangleF(left,lbBuyProd2.Frame.Top+top,280,27));
				lbBuyProd3.BackgroundColor = UIColor.Clear;
				lbBuyProd3.TextAlignment = UITextAlignment.Left;
				lbBuyProd3.ShadowColor = Helper.TitleShadowColor;
				lbBuyProd3.ShadowOffset = new SizeF(0,-1.5f);
				lbBuyProd3.ClipsToBounds = true;
			lbBuyProd3.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName,17);
			lbBuyProd3.TextColor = UIColor.White;
			buyDlg.AddSubview(lbBuyProd3);
			lbBuyDesc3 = new UILabel(new RectangleF(20,lbBuyDesc2.Frame.Top+top,280-20,54));
				lbBuyDesc3.BackgroundColor = UIColor.Clear;
				lbBuyDesc3.TextAlignment = UITextAlignment.Left;
				lbBuyDesc3.ShadowColor = Helper.TitleShadowColor;
				lbBuyDesc3.ShadowOffset = new SizeF(0,-1.5f);
				lbBuyDesc3.ClipsToBounds = true;
			lbBuyDesc3.Lines = 2;
			lbBuyDesc3.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName,14);
			lbBuyDesc3.TextColor = UIColor.FromRGB(238,238,238);
			buyDlg.AddSubview(lbBuyDesc3);
			
			btnBuyProd3 = Helper.BuildFuzzlinesButton(new RectangleF(192,btnBuyProd2.Frame.Top+top,90,40));
			btnBuyProd3.SetTitle(Translations.MSG("game_usenow"), UIControlState.Normal);
			buyDlg.AddSubview(btnBuyProd3);
			btnBuyProd3.TouchUpInside += (sender, e) => {
				overlay.Hidden = true;
				buyDlg.Hidden = true;
			};
			
			btnBuyCancel = Helper.BuildFuzzlinesButton(new RectangleF(300-30,-9,30,30));
			btnBuyCancel.SetBackgroundImage(UIImage.FromFile("Images/cancel_button.png"), UIControlState.Normal);
			buyDlg.AddSubview(btnBuyCancel);
			btnBuyCancel.TouchUpInside += (sender, e) => {
				overlay.Hidden = true;
				buyDlg.Hidden = true;
			};
			
			buyDlg.Hidden = true;
			View.AddSubview(buyDlg);
		}
		
		void ShowBuyToolPopup() {
			// Connect to billing service
			products = new List<string>() { BuyProduct1Id, BuyProduct2Id, BuyProduct3Id };
			// Signature checking is turned off on every call, before the billing service is used.
			Security.ExpectSignature = false;
			// The service and the SKU request are created only on the first call; later calls just
			// show the popup with whatever was loaded.
			if ( m_service == null ) {
				m_service = new BillingService(this, this, m_sig);
				lbBuyProd1.Text = Translations.MSG("game_buy_loading");
				lbBuyProd2.Text = Translations.MSG("game_buy_loading");
				lbBuyProd3.Text = Translations.MSG("game_buy_loading");
				lbBuyDesc1.Text = Translations.MSG("game_buy_loading");
				lbBuyDesc2.Text = Translations.MSG("game_buy_loading");
				lbBuyDesc3.Text = Translations.MSG("game_buy_loading");
				btnBuyProd1.SetTitle(Translations.MSG("game_buy_loading"), UIControlState.Normal);
				btnBuyProd2.SetTitle(Translations.MSG("game_buy_loading"), UIControlState.Normal);
				btnBuyProd3.SetTitle(Translations.MSG("game_buy_loading"), UIControlState.Normal);
				btnBuyProd1.Enabled = false;
				btnBuyProd2.Enabled = false;
				btnBuyProd3.Enabled = false;
				// Requests details for the three in-app products. The continuation runs off the UI
				// thread, so results are applied through RunOnUiThread.
				m_service.SendRequest( new GetSkuDetails( "inapp", m_requestId++, new List<string> {BuyProduct1Id, BuyProduct2Id, BuyProduct3Id} ) ).ContinueWith( t =>
					{
						this.RunOnUiThread( () =>
							{
						             // Each returned SKU fills its row with title, description and
						             // formatted price and enables its button. Unknown SKUs are
						             // ignored, and rows with no matching SKU keep the loading
						             // text.
						             if (t.Result.Success) {
											foreach ( var prod in t.Result.Details ) {
												switch(prod.Sku) {
													case BuyProduct1Id:
														btnBuyProd1.Enabled = true;
														lbBuyProd1.Text = prod.Title;
														lbBuyDesc1.Text = prod.Description;
														btnBuyProd1.SetTitle(string.Format(Translations.MSG("game_buy_btn"), prod.Price), UIControlState.Normal);
														btnBuyProd1.Enabled = true;
														btnBuyProd1.TouchUpInside += (sender, e) => {
														};
														break;
													case BuyProduct2Id:
														btnBuyProd2.Enabled = true;
														lbBuyProd2.Text = prod.Title;
														lbBuyDesc2.Text = prod.Description;
														btnBuyProd2.SetTitle(string.Format(Translations.MSG("game_buy_btn"), prod.Price), UIControlState.Normal);
														btnBuyProd2.Enabled = true;
														btnBuyProd2.TouchUpInside += (sender, e) => {
														};
														break;
													case BuyProduct3Id:
														btnBuyProd3.Enabled = true;
														lbBuyProd3.Text = prod.Title;
														lbBuyDesc3.Text = prod.Description;
														btnBuyProd3.SetTitle(string.Format(Translations.MSG("game_buy_btn"), prod.Price), UIControlState.Normal);
														btnBuyProd3.Enabled = true;
														btnBuyProd3.TouchUpInside += (sender, e) => {
														};
														break;
												}
											}
						             } else {
						                 	// On failure a toast shows the billing message and the
						                 	// disabled-state titles change to a network hint.
						                 	Toast.MakeText(this, "Cannot get Google Play data. Error: " + t.Result.Message, ToastLength.Long).Show();
											btnBuyProd1.SetTitle("Network down?", UIControlState.Disabled);
											btnBuyProd2.SetTitle("Network down?", UIControlState.Disabled);
											btnBuyProd3.SetTitle("Network down?", UIControlState.Disabled);
						                 }
						             }
						);
					}
				);
			}
			buyDlg.Hidden = false;
			this.View.BringSubviewToFront(buyDlg);
		}
		
		/// <summary>
		/// Empty IPlayListener callbacks for billing connect and disconnect.
		/// </summary>
		public void Connected() {}
		public void Disconnected() {}
		
		/// <summary>
		/// Plays the saved track if music is on and at least one track is counted. The stored
		/// "lastTrack" overrides MusicTrack. A failure is reported as an analytics event and clears
		/// musicPlaying.
		/// </summary>
		public void StartMusic()
		{
			if(PlayMusic && tracksDownloaded>0)
			{
				try
				{
					string s; 
					s = Helper.ReadSetting("lastTrack");
					if(s != "") MusicTrack = int.Parse(s);
					musicPlaying = true;
					musicPlayer.PlayAsync(System.IO.Path.Combine(Helper.MusicFolder,"music") + "/t" + MusicTrack + ".mp3");
				}
				catch (Exception Ex)
				{
					Tracker t = GoogleAnalytics.GetInstance(this).GetTracker(HttpSender.GoogleTrackingId);
					t.TrackEvent("Android", "Exception", "StartMusic", new Java.Lang.Long((long)Ex.HResult));
					musicPlaying = false;
					Console.WriteLine(Ex.Message);
				}
			}
		}
		
		/// <summary>
		/// Moves to the next track when one ends and wraps past the last counted track. For
		/// example, with 3 tracks, track 3 is followed by track 1. With only one track it returns
		/// after the increment without starting another.
		/// </summary>
		public void TrackFinished() {
			if(PlayMusic)
			{
				MusicTrack++;
				if(tracksDownloaded==1) return;
				if(MusicTrack>tracksDownloaded) MusicTrack = 1;
				// Saved so StartMusic, which reads "lastTrack", resumes from this track.
				Helper.SaveSettings("lastTrack", MusicTrack.ToString());
				try
				{
					musicPlaying = true;
					musicPlayer.PlayAsync(System.IO.Path.Combine(Helper.MusicFolder,"music") + "/t" + MusicTrack + ".mp3");
				}
				catch (Exception Ex)
				{
					Tracker t = GoogleAnalytics.GetInstance(this).GetTracker(HttpSender.GoogleTrackingId);
					t.TrackEvent("Android", "Exception", "TrackFinished", new Java.Lang.Long((long)Ex.HResult));
					musicPlaying = false;
					Console.WriteLine(Ex.Message);
				}
			}
		}

	}
}
