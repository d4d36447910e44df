/*
 * Hosts the game on Android and runs the screens around it: a main menu, a play screen, an
 * earn-coin screen, a score list, a shop, a help screen and a shared popup. The MonoGame game is
 * created in OnCreate and its view is placed in a frame. Every other screen is a layout inflated
 * into a placeholder grid in the Main layout. ChangeToState writes GameManager.CurrentState, loads
 * whatever data the new screen needs, and then EnableCurrentState shows one grid and hides the
 * rest. The back key and the popup's buttons lead back into ChangeToState, and the popup reads the
 * static curLocation to decide what its answer does. A single banner AdView is moved between the
 * play screen and the earn-coin screen, and its listener credits coins when an ad is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Microsoft.Xna.Framework;

using Android.Gms.Ads;
using LotuserLib;


namespace Lotuser_Android
{
    /// <summary>
    /// Because these configuration changes are declared, rotation, keyboard and screen-size changes
    /// do not recreate the activity. The running game instance and every looked-up view field
    /// therefore stay valid, and SingleInstance keeps one copy of the activity in its task.
    /// </summary>
    [Activity (Label = "Lotuser:Compare"
		, MainLauncher = true
		, Icon = "@drawable/icon"
		, Theme = "@style/Theme.Splash"
		, AlwaysRetainTaskState = true
        , LaunchMode = Android.Content.PM.LaunchMode.SingleInstance
		, ScreenOrientation = ScreenOrientation.Landscape
		, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
	public class Activity1 : AndroidGameActivity
    {

        /// <summary>
        /// This is the adapter's backing list. It is cleared and refilled in place rather than
        /// replaced, so scoreAdapter keeps the same reference and only needs NotifyDataSetChanged.
        /// </summary>
        List<PlayerScoreData> _lstPlayerScore = new List<PlayerScoreData>();

        FrameLayout gameLayout;
        RelativeLayout gridGamePage;
        protected View adView;
        LinearLayout gridGamePageAdmobView;

        /// <summary>
        /// There is one banner, built once in CreateAdmobAds. InitAds and EndAds move it between
        /// gridGamePageAdmobView and gridEarnCoinAdmob instead of creating a new banner per screen.
        /// </summary>
        protected AdView mAdView;
        protected AdView mAdViewEarn;
        protected InterstitialAd mInterstitialAd;

        RelativeLayout gridMenuPage;
        Button btnPlayGame;
        Button btnEarnCoin;
        Button btnPlayerScore;
        Button btnShop;
        Button btnHelp;
        Button btnRating;

        LinearLayout gridEarnCoin;
        RelativeLayout EarnCoinPage;
        TextView txtEarnCoinPrice1;
        LinearLayout gridEarnCoinAdmob;
        TextView txtEarnCoinPrice2;
        LinearLayout gridEarnCoinLeadbolt;
        TextView txtEarnCoinTotal;

        LinearLayout gridPlayerScore;
        RelativeLayout PlayerScorePage;
        ListView lstViewPlayerScore;
        LinearLayout gridAddNewScore;
        EditText txtAddPlayerName;
        Button btnAddNewScore;
        PlayerScoreView scoreAdapter;

        LinearLayout gridShop;
        RelativeLayout ShopPage;

        LinearLayout gridHelp;
        RelativeLayout HelpPage;
        

        LinearLayout gridPopup;
        RelativeLayout PopupPage;
        ImageView imgBackground;
        RelativeLayout popuplayout22;
        Button btnPopupOk;
        Button btnPopupCancel;
        TextView txtPopupTitle;
        TextView txtPopupBody;
        /// <summary>
        /// Tags the purpose of the open popup. ShowMessage stores it in curLocation, and both popup
        /// button handlers and the back key switch on it to pick the action.
        /// </summary>
        public enum LOCATION
        {
            EXIT_GAME,SHOW_MSG,PLAY_MUSIC,ADD_SCORE,BUY_FULL_GAME,ADD_SCORE_NONE
        }
        Game1 gameInstance;

        /// <summary>
        /// Holds the trimmed player name only while ProcessAddNewScore calls AddPlayerScore. It is
        /// reset to an empty string right afterwards.
        /// </summary>
        string textName = "";
        public static bool _isAdmobClicked = false;
        public bool _isAddCoinAdmob = false;
        /// <summary>
        /// OnBackKeyPress reads this flag to send the back key to the popup before any state-based
        /// handling.
        /// </summary>
        public static bool isPopUpActived = false;
        public static LOCATION curLocation;

        /// <summary>
        /// Mirrors whether the add-score panel is shown. ProcessPlayerScoreBackkey uses it to
        /// decide whether back closes the panel or leaves the score screen.
        /// </summary>
        private bool isGridAddVisible = false;
        public static bool _isChangingtoShopState = false;

        /// <summary>
        /// The order of steps matters. SetContentView must come before FindViewById. The game must
        /// be Run before its View service can be fetched. RatioWidth must be set before
        /// InitControl, because popup sizing reads it.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Main);

            gameInstance = new Game1();
            gameInstance.Run();

            // Screen width relative to an 800-pixel reference. For example, a 1280-pixel-wide
            // landscape screen gives 1280 / 800 = 1.6.
            GameManager.RatioWidth = Resources.DisplayMetrics.WidthPixels / 800.0f;
            gameLayout = FindViewById<FrameLayout>(Resource.Id.gameLayout);
            // Fetches the game's rendering view from its service container and places it in the
            // game frame, which EnableCurrentState later shows or hides.
            gameLayout.AddView((View)gameInstance.Services.GetService(typeof(View)));            

            gridGamePageAdmobView = FindViewById<LinearLayout>(Resource.Id.gridGamePageAdmobView);

            gridGamePage = FindViewById<RelativeLayout>(Resource.Id.gridGamePage);
            // The play-screen overlay, which holds the banner slot, stays hidden until the state
            // becomes GAME_PAGE.
            gridGamePage.Visibility = ViewStates.Invisible;

            InitControl();
            // Runs after InitControl and after gridGamePageAdmobView is looked up, because the new
            // banner is added straight into that slot.
            CreateAdmobAds();
        }

        /// <summary>
        /// Builds the banner, starts loading a request, and first attaches it to the play-screen
        /// slot. The listener gets this activity so that closing an ad can refresh the earn-coin
        /// total.
        /// </summary>
        void CreateAdmobAds()
        {
            mAdView = new AdView(this);
            mAdView.AdSize = AdSize.Banner;
            mAdView.AdUnitId = "ca-app-pub-0000000000000000/0000000000";
            var requestBuilder = new AdRequest.Builder();
            mAdView.LoadAd(requestBuilder.Build());
            gridGamePageAdmobView.AddView(mAdView);
            mAdView.AdListener = new AdListener(this);
            
        }

        void CreateStartAppAd()
        {

        }
        protected void RequestNewInterstitial()
        {

        }
        protected void BeginSecondActivity()
        {
        }
        /// <summary>
        /// Pauses the banner and stops music playback before the base pause runs.
        /// </summary>
        protected override void OnPause()
        {
            if (mAdView != null)
            {
                mAdView.Pause();
            }

            SoundManager.CanPlayMusic = false;
            base.OnPause();

        }

        /// <summary>
        /// Music is allowed again only when MediaPlayer.GameHasControl is true, meaning no other
        /// media source holds the player. Otherwise CanPlayMusic stays false after a pause.
        /// </summary>
        protected override void OnResume()
        {
            if (mAdView != null)
            {
                mAdView.Resume();
            }

            if (Microsoft.Xna.Framework.Media.MediaPlayer.GameHasControl)
            {
                SoundManager.CanPlayMusic = true;
            }
            base.OnResume();

        }





        #region Menu
        /// <summary>
        /// Each secondary screen is inflated from its own layout without a parent. Its root page is
        /// then added to a placeholder grid from Main, and every grid starts invisible until
        /// ChangeToState shows it. The popup is sized last, then the click handlers are wired.
        /// </summary>
        private void InitControl()
        {
            gridMenuPage = FindViewById<RelativeLayout>(Resource.Id.gridMenuPage);
            gridMenuPage.Visibility = ViewStates.Invisible;
            btnPlayGame = FindViewById<Button>(Resource.Id.btnPlayGame);
            btnEarnCoin = FindViewById<Button>(Resource.Id.btnEarnCoin);
            btnPlayerScore = FindViewById<Button>(Resource.Id.btnPlayerScore);
            btnShop = FindViewById<Button>(Resource.Id.btnShop);
            btnHelp = FindViewById<Button>(Resource.Id.btnHelp);
            btnRating = FindViewById<Button>(Resource.Id.btnRating);

            //Player Score
            gridPlayerScore = FindViewById<LinearLayout>(Resource.Id.gridPlayerScore);
            gridPlayerScore.Visibility = ViewStates.Invisible;

            View PlayerScorePageView = this.LayoutInflater.Inflate(Resource.Layout.PlayerScore, null);
            PlayerScorePage = PlayerScorePageView.FindViewById<RelativeLayout>(Resource.Id.PlayerScorePage);
            gridPlayerScore.AddView(PlayerScorePage);




            lstViewPlayerScore = PlayerScorePageView.FindViewById<ListView>(Resource.Id.lstViewPlayerScore);
            gridAddNewScore = PlayerScorePageView.FindViewById<LinearLayout>(Resource.Id.gridAddNewScore);
            txtAddPlayerName = PlayerScorePageView.FindViewById<EditText>(Resource.Id.txtAddPlayerName);
            btnAddNewScore = PlayerScorePageView.FindViewById<Button>(Resource.Id.btnAddNewScore);
            gridAddNewScore.Visibility = ViewStates.Invisible;



            // The adapter shares _lstPlayerScore with LoadPlayerScore and AddPlayerScore, which
            // rewrite that list in place.
            scoreAdapter = new PlayerScoreView(this, this.LayoutInflater, _lstPlayerScore);
            lstViewPlayerScore.Adapter = scoreAdapter;
            lstViewPlayerScore.ItemClick += delegate(object sender, AdapterView.ItemClickEventArgs e)
            {
            };


            // Shop
            gridShop = FindViewById<LinearLayout>(Resource.Id.gridShop);
            gridShop.Visibility = ViewStates.Invisible;

            View ShopPageView = this.LayoutInflater.Inflate(Resource.Layout.Shop, null);
            ShopPage = ShopPageView.FindViewById<RelativeLayout>(Resource.Id.ShopPage);
            gridShop.AddView(ShopPage);
            gridShop.Visibility = ViewStates.Invisible;

            
            //Help
            gridHelp = FindViewById<LinearLayout>(Resource.Id.gridHelp);
            gridHelp.Visibility = ViewStates.Invisible;

            View HelpPageView = this.LayoutInflater.Inflate(Resource.Layout.Help, null);
            HelpPage = HelpPageView.FindViewById<RelativeLayout>(Resource.Id.HelpPage);
            gridHelp.AddView(HelpPage);



            //Earncoin
            gridEarnCoin = FindViewById<LinearLayout>(Resource.Id.gridEarnCoin);
            View EarnCoinPageView = this.LayoutInflater.Inflate(Resource.Layout.EarnCoin, null);
            EarnCoinPage = EarnCoinPageView.FindViewById<RelativeLayout>(Resource.Id.EarnCoinPage);
            gridEarnCoin.AddView(EarnCoinPage);         
            gridEarnCoin.Visibility = ViewStates.Invisible;
            txtEarnCoinPrice1 = EarnCoinPageView.FindViewById<TextView>(Resource.Id.txtEarnCoinPrice1);
            txtEarnCoinTotal = EarnCoinPageView.FindViewById<TextView>(Resource.Id.txtEarnCoinTotal);
            gridEarnCoinAdmob = EarnCoinPageView.FindViewById<LinearLayout>(Resource.Id.gridEarnCoinAdmob);
            


            // The displayed reward matches the 3 coins that OnAdClosed adds.
            txtEarnCoinPrice1.Text = "3";
            

            //Popup
            gridPopup = FindViewById<LinearLayout>(Resource.Id.gridPopup);
            View PopupPageView = this.LayoutInflater.Inflate(Resource.Layout.PopupView, null);
            imgBackground = PopupPageView.FindViewById<ImageView>(Resource.Id.imgBackground);
            popuplayout22 = PopupPageView.FindViewById<RelativeLayout>(Resource.Id.popuplayout22);
            btnPopupOk = PopupPageView.FindViewById<Button>(Resource.Id.btnPopupOk);
            btnPopupCancel = PopupPageView.FindViewById<Button>(Resource.Id.btnPopupCancel);
            txtPopupTitle = PopupPageView.FindViewById<TextView>(Resource.Id.txtPopupTitle);
            txtPopupBody = PopupPageView.FindViewById<TextView>(Resource.Id.txtPopupBody);

            // These are base pixel sizes for the 800-pixel reference width, set directly on the
            // inflated views' layout parameters.
            imgBackground.LayoutParameters.Width = 420;
            imgBackground.LayoutParameters.Height = 230;
            popuplayout22.LayoutParameters.Width = 350;
            popuplayout22.LayoutParameters.Height = 190;
            txtPopupTitle.SetTextSize(Android.Util.ComplexUnitType.Px, 30.0f);
            txtPopupBody.SetTextSize(Android.Util.ComplexUnitType.Px, 22.0f);
            btnPopupOk.LayoutParameters.Width = 150;
            btnPopupOk.LayoutParameters.Height = 60;
            btnPopupCancel.LayoutParameters.Width = 150;
            btnPopupCancel.LayoutParameters.Height = 60;

            // Sizes are only scaled up. Screens narrower than 800 pixels keep the base sizes. For
            // example, at RatioWidth 1.6 the background becomes 672×368, the title 48 px and each
            // button 240×96.
            if (GameManager.RatioWidth > 1)
            {
                imgBackground.LayoutParameters.Width = (int)(420 * GameManager.RatioWidth);
                imgBackground.LayoutParameters.Height = (int)(230 * GameManager.RatioWidth);
                popuplayout22.LayoutParameters.Width = (int)(350 * GameManager.RatioWidth);
                popuplayout22.LayoutParameters.Height = (int)(190 * GameManager.RatioWidth);
                txtPopupTitle.SetTextSize(Android.Util.ComplexUnitType.Px, 30.0f * GameManager.RatioWidth);
                txtPopupBody.SetTextSize(Android.Util.ComplexUnitType.Px, 22.0f * GameManager.RatioWidth);
                btnPopupOk.LayoutParameters.Width = (int)(150 * GameManager.RatioWidth);
                btnPopupOk.LayoutParameters.Height = (int)(60 * GameManager.RatioWidth);
                btnPopupCancel.LayoutParameters.Width = (int)(150 * GameManager.RatioWidth);
                btnPopupCancel.LayoutParameters.Height = (int)(60 * GameManager.RatioWidth);
            }




            PopupPage = PopupPageView.FindViewById<RelativeLayout>(Resource.Id.PopupPage);
            gridPopup.AddView(PopupPage);
            gridPopup.Visibility = ViewStates.Invisible;

            // The popup starts closed, so the first back press is handled by state instead of by
            // the popup.
            isPopUpActived = false;

            InitButtonClick();
        }

        /// <summary>
        /// Every handler plays MM_SELECT first. Menu buttons move through ChangeToState, the popup
        /// buttons dispatch on curLocation, and the add-score button reads the name field.
        /// </summary>
        private void InitButtonClick()
        {

            // Play game list level button
            btnPlayGame.Click += (object sender, EventArgs e) =>
                {
                    SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);
                    ChangeToState(GameManager.GAME_STATE.GAME_PAGE);
                };

            btnEarnCoin.Click += (object sender, EventArgs e) =>
                {
                    SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);
                    ChangeToState(GameManager.GAME_STATE.EARN_COIN);
                };

            btnPlayerScore.Click += (object sender, EventArgs e) =>
                {
                    SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);
                    ChangeToState(GameManager.GAME_STATE.SCORE);
                };
            btnShop.Click += (object sender, EventArgs e) =>
                {
                    SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);
                    ChangeToState(GameManager.GAME_STATE.SHOP);
                };

            btnHelp.Click += (object sender, EventArgs e) =>
                {
                    SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);
                    ChangeToState(GameManager.GAME_STATE.HELP);
                };

            // The rating button only plays the select sound.
            btnRating.Click += (object sender, EventArgs e) =>
                {
                    SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);

                };

            btnPopupOk.Click += (object sender, EventArgs e) =>
                {
                    SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);
                    _popUpControl_OkOrYesClicked(curLocation);
                };

            btnPopupCancel.Click += (object sender, EventArgs e) =>
                {
                    SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);
                    _popUpControl_CancelOrNoClicked(curLocation);
                };

            btnAddNewScore.Click += (object sender, EventArgs e) =>
                {
                    SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MM_SELECT);
                    ProcessAddNewScore();
                };
        }

        /// <summary>
        /// After the matching case runs, DisableMessage always closes the popup and re-enables the
        /// menu. Locations without work, such as BUY_FULL_GAME and ADD_SCORE_NONE, just close it.
        /// </summary>
        void _popUpControl_OkOrYesClicked(LOCATION location)
        {
            switch (location)
            {
                case LOCATION.PLAY_MUSIC:
                    {
                        SoundManager.CanPlayMusic = true;
                        break;
                    }
                case LOCATION.ADD_SCORE:
                    {
                        // The order matters here. ChangeToState(SCORE) calls LoadPlayerScore,
                        // which hides the add panel. Opening the panel second is what leaves it
                        // visible.
                        ChangeToState(GameManager.GAME_STATE.SCORE);
                        SetAddNewScoreView(true);
                        break;
                    }
                case LOCATION.EXIT_GAME:
                    {
                        // KillProcess ends the whole process immediately rather than finishing the
                        // activity through the normal lifecycle.
                        Destroy();
                        gameInstance.ExitGame();
                        break;
                    }
                case LOCATION.BUY_FULL_GAME:
                    {

                        break;
                    }
                case LOCATION.ADD_SCORE_NONE:
                    {
                        break;
                    }
            }
            DisableMessage();
        }
        /// <summary>
        /// Cancel and No share this path. Any location without a case, including EXIT_GAME, simply
        /// closes the popup through DisableMessage.
        /// </summary>
        void _popUpControl_CancelOrNoClicked(LOCATION location)
        {
            switch (location)
            {
                case LOCATION.PLAY_MUSIC:
                    {
                        // Declining music turns off the stored music setting, not just the current
                        // playback flag.
                        SoundManager.GetInstance().IsMusicEnable = false;
                        SoundManager.CanPlayMusic = false;
                        break;
                    }
                case LOCATION.ADD_SCORE:
                    {
                        break;
                    }
                case LOCATION.BUY_FULL_GAME:
                    {
                        break;
                    }
                case LOCATION.ADD_SCORE_NONE:
                    {
                        break;
                    }
            }
            DisableMessage();
        }

        /// <summary>
        /// Fills the popup and records which action its answer applies to. The yes/no flag only
        /// changes button labels, since both labels map to the same two handlers. Five of the menu
        /// buttons are disabled while it is open so the menu cannot be used under it.
        /// </summary>
        public void ShowMessage(string title, string body, bool isYesNo, LOCATION location)
        {
            txtPopupTitle.Text = title;
            txtPopupBody.Text = body;
            curLocation = location;
            if (isYesNo)
            {
                btnPopupOk.Text = "Yes";
                btnPopupCancel.Text = "No";
            }
            else
            {
                btnPopupOk.Text = "Ok";
                btnPopupCancel.Text = "Cancel";
            }
            // The visibility check makes repeated calls harmless. A second ShowMessage just
            // replaces the text and curLocation on the already visible popup.
            if (gridPopup.Visibility == ViewStates.Invisible)
            {
                gridPopup.Visibility = ViewStates.Visible;
            }
            isPopUpActived = true;
            SetDisableMainMenuPage(true);
        }

        /// <summary>
        /// Restores the popup's default texts, hides it, clears isPopUpActived and re-enables the
        /// five menu buttons that ShowMessage disabled.
        /// </summary>
        public void DisableMessage()
        {
            txtPopupTitle.Text = "DespicableMe";
            txtPopupBody.Text = "Infomation";
            btnPopupOk.Text = "Ok";
            btnPopupCancel.Text = "Cancel";
            isPopUpActived = false;
            if (gridPopup.Visibility == ViewStates.Visible)
            {
                gridPopup.Visibility = ViewStates.Invisible;
            }
            SetDisableMainMenuPage(false);
        }

        /// <summary>
        /// A back press while the popup is open is treated exactly like pressing Cancel or No for
        /// the current location.
        /// </summary>
        public void PopupBackkeyProcess()
        {
            _popUpControl_CancelOrNoClicked(curLocation);
        }



        /// <summary>
        /// Toggles the same five menu buttons together. btnRating is not among them.
        /// </summary>
        private void SetDisableMainMenuPage(bool isDisable)
        {
            if (isDisable)
            {

                btnEarnCoin.Enabled = false;
                btnHelp.Enabled = false;
                btnPlayerScore.Enabled = false;
                btnPlayGame.Enabled = false;
                btnShop.Enabled = false;
            }
            else
            {
                btnEarnCoin.Enabled = true;
                btnHelp.Enabled = true;
                btnPlayerScore.Enabled = true;
                btnPlayGame.Enabled = true;
                btnShop.Enabled = true;
            }
        }

        #region MainMenu

        /// <summary>
        /// Reloads scores through ScoreManager and then reads GameManager's PlayerScoreManager
        /// list. If it holds more than 100 entries, only the 100 highest by Score are kept. For
        /// example, 130 loaded entries become 100. OrderByDescending is stable, so equal scores
        /// keep their loaded order. Finally it rebuilds the display list, notifies the adapter and
        /// closes the add panel.
        /// </summary>
        private void LoadPlayerScore()
        {
            _lstPlayerScore.Clear();
            ScoreManager.GetInstance().LoadScore();

            if(GameManager.GetInstance().PlayerScoreManager.Count > 100)
            {
                List<PlayerScore> temp = GameManager.GetInstance().PlayerScoreManager.OrderByDescending(p=>p.Score).Take(100).ToList();
                GameManager.GetInstance().PlayerScoreManager.Clear();
                GameManager.GetInstance().PlayerScoreManager.AddRange(temp);
            } 
            
            foreach (PlayerScore p in GameManager.GetInstance().PlayerScoreManager)
            {
                _lstPlayerScore.Add(ScoreToScoreData(p));
            }
            scoreAdapter.NotifyDataSetChanged();

            SetAddNewScoreView(false);
        }
        /// <summary>
        /// Merges the pending TempPlayerScore into the table under textName, keeping one entry per
        /// exact (case-sensitive) name. A matching entry is overwritten even if the new score is
        /// lower: "Ann" at 500 followed by "Ann" at 300 leaves 300. The list is then re-sorted, cut
        /// to 100 and saved. Any exception just closes the panel.
        /// </summary>
        private void AddPlayerScore()
        {
            try
            {
                PlayerScore playerScore = GameManager.GetInstance().TempPlayerScore;
                // There is no pending result to record, so the panel is closed and nothing
                // changes.
                if (playerScore == null)
                {
                    SetAddNewScoreView(false);
                    return;
                }
                int index = -1;

                // The work is done on a copy so the manager list can be cleared and refilled with
                // the sorted, trimmed result.
                List<PlayerScore> temp = new List<PlayerScore>(GameManager.GetInstance().PlayerScoreManager);
                
                for (int i = 0; i < temp.Count; i++)
                {
                    if (temp[i].PlayerName == textName)
                    {
                        index = i;
                        break;
                    }
                }

                // The pending score is renamed even when it is not added, because in the matched
                // case only its field values are copied into the existing entry.
                playerScore.PlayerName = textName;
                if (index >= 0)
                {
                    temp[index].IsWon = playerScore.IsWon;
                    temp[index].Level = playerScore.Level;
                    temp[index].Score = playerScore.Score;
                    temp[index].GameMode = playerScore.GameMode;
                    temp[index].TotalTime = playerScore.TotalTime;
                }
                else
                {
                   temp.Add(playerScore);
                }
                GameManager.GetInstance().PlayerScoreManager.Clear();
                // A new score that ranks below the 100th place is dropped here, although the save
                // still runs.
                List<PlayerScore> temp2 = temp.OrderByDescending(p => p.Score).Take(100).ToList();
                GameManager.GetInstance().PlayerScoreManager.AddRange(temp2);

                ScoreManager.GetInstance().SaveScore();

                // The display list is rebuilt in place. The caller, ProcessAddNewScore, notifies
                // the adapter after this returns.
                _lstPlayerScore.Clear();
                foreach (PlayerScore p in temp2)
                {
                    _lstPlayerScore.Add(ScoreToScoreData(p));
                }


                SetAddNewScoreView(false);
            }
            catch(Exception)
            {
                SetAddNewScoreView(false);
            }

        }
        /// <summary>
        /// The add panel and the score list are toggled in opposite ways, so the list cannot be
        /// tapped while a name is being entered. isGridAddVisible tracks the panel for the back
        /// key.
        /// </summary>
        public void SetAddNewScoreView(bool isActived)
        {
            if (isActived)
            {
                gridAddNewScore.Visibility = ViewStates.Visible;
                lstViewPlayerScore.Enabled = false;
                isGridAddVisible = true;
            }
            else
            {
                gridAddNewScore.Visibility = ViewStates.Invisible;
                lstViewPlayerScore.Enabled = true;
                isGridAddVisible = false;                
            }
        }

        /// <summary>
        /// Copies the fields for display. TotalTime is treated as milliseconds and shown as
        /// unpadded hours:minutes:seconds. For example, 3,725,000 ms gives 1:2:5. Whole days are
        /// dropped, so 25 hours shows as 1:0:0.
        /// </summary>
        private PlayerScoreData ScoreToScoreData(PlayerScore p)
        {
            PlayerScoreData result = new PlayerScoreData(){
                 PlayerName=p.PlayerName,
                 Score=p.Score,
                 Level=p.Level,
                 IsWon=p.IsWon,
                 GameMode=p.GameMode,
                 TotalTimeData=p.TotalTime
            };
            // DateTime is built from ticks counted from year 1, so Hour, Minute and Second read
            // off the elapsed time directly.
            DateTime date=new DateTime(p.TotalTime*TimeSpan.TicksPerMillisecond);
            result.TotalTime =string.Format("{0}:{1}:{2}",date.Hour,date.Minute,date.Second);

            return result;
        }
        /// <summary>
        /// Rebuilds a PlayerScore from display data. It uses the raw millisecond TotalTimeData, not
        /// the formatted TotalTime string.
        /// </summary>
        private PlayerScore ScoreDataToScore(PlayerScoreData pdata)
        {
            PlayerScore result = new PlayerScore()
            {
                PlayerName =pdata.PlayerName,
                Score=pdata.Score,
                Level=pdata.Level,
                IsWon=pdata.IsWon,
                GameMode=pdata.GameMode,
                TotalTime=pdata.TotalTimeData
            };
            return result;
        }
        /// <summary>
        /// Returns true when the caller should leave the score screen. If the add panel is open, it
        /// clears the typed name, closes the panel and returns false, so the first back press only
        /// closes the panel.
        /// </summary>
        public bool ProcessPlayerScoreBackkey()
        {
            if (isGridAddVisible)
            {
                txtAddPlayerName.Text = "";
                SetAddNewScoreView(false);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Names that are empty or only whitespace are ignored and the panel stays open. The
        /// adapter is notified in both cases so the list reflects any rewrite done by
        /// AddPlayerScore.
        /// </summary>
        public void ProcessAddNewScore()
        {
            if (txtAddPlayerName.Text.Trim() != "")
            {
                textName = txtAddPlayerName.Text.Trim();

                AddPlayerScore();
                textName = "";
                txtAddPlayerName.Text = "";
                
            }
            scoreAdapter.NotifyDataSetChanged();
        }


        ///Ads
        public void InitAds()
        {
            EndAds();

            try
            {
                if (GameManager.CurrentState == GameManager.GAME_STATE.EARN_COIN)
                {
                    gridEarnCoinAdmob.AddView(mAdView);
                   
                }
                else if (GameManager.CurrentState == GameManager.GAME_STATE.GAME_PAGE)
                {
                    gridGamePageAdmobView.AddView(mAdView);
             
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clearing both slots releases the banner's parent so InitAds can attach it elsewhere. Any
        /// exception is ignored.
        /// </summary>
        public void EndAds()
        {
            try
            {
                gridGamePageAdmobView.RemoveAllViews();
                gridEarnCoinAdmob.RemoveAllViews();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the coin count currently held by CoinManager. Callers load or add coins before
        /// calling this.
        /// </summary>
        public void EarnCoinNotifyCoin()
        { 
            txtEarnCoinTotal.Text = CoinManager.GetInstance().Coin.ToString();
        }


        #endregion

        #endregion

        /// <summary>
        /// Shows only the grid for GameManager.CurrentState and hides the other screen grids.
        /// gameLayout is changed only for MAIN_MENU (hidden) and GAME_PAGE (shown). Other states
        /// leave it as it was, and the popup grid is never touched here.
        /// </summary>
        private void EnableCurrentState()
        {
            switch (GameManager.CurrentState)
            {
                case GameManager.GAME_STATE.MAIN_MENU:
                    {
                        gridGamePage.Visibility = ViewStates.Invisible;
                        gridEarnCoin.Visibility = ViewStates.Invisible;
                        gridPlayerScore.Visibility = ViewStates.Invisible;
                        gridHelp.Visibility = ViewStates.Invisible;
                        gridShop.Visibility = ViewStates.Invisible;

                        gameLayout.Visibility = ViewStates.Invisible;



                        gridMenuPage.Visibility = ViewStates.Visible;
                        break;
                    }
                case GameManager.GAME_STATE.GAME_PAGE:
                    {
                        gridMenuPage.Visibility = ViewStates.Invisible;
                        gridEarnCoin.Visibility = ViewStates.Invisible;
                        gridPlayerScore.Visibility = ViewStates.Invisible;
                        gridHelp.Visibility = ViewStates.Invisible;
                        gridShop.Visibility = ViewStates.Invisible;

                        gameLayout.Visibility = ViewStates.Visible;

                        gridGamePage.Visibility = ViewStates.Visible;

                        break;
                    }
                case GameManager.GAME_STATE.EARN_COIN:
                    {
                        gridGamePage.Visibility = ViewStates.Invisible;
                        gridMenuPage.Visibility = ViewStates.Invisible;
                        gridPlayerScore.Visibility = ViewStates.Invisible;
                        gridHelp.Visibility = ViewStates.Invisible;
                        gridShop.Visibility = ViewStates.Invisible;

                        gridEarnCoin.Visibility = ViewStates.Visible;
                        break;
                    }
                case GameManager.GAME_STATE.HELP:
                    {
                        gridGamePage.Visibility = ViewStates.Invisible;
                        gridMenuPage.Visibility = ViewStates.Invisible;
                        gridEarnCoin.Visibility = ViewStates.Invisible;
                        gridPlayerScore.Visibility = ViewStates.Invisible;
                        gridShop.Visibility = ViewStates.Invisible;

                        gridHelp.Visibility = ViewStates.Visible;
                        break;
                    }
                case GameManager.GAME_STATE.SCORE:
                    {
                        gridGamePage.Visibility = ViewStates.Invisible;
                        gridMenuPage.Visibility = ViewStates.Invisible;
                        gridEarnCoin.Visibility = ViewStates.Invisible;
                        gridHelp.Visibility = ViewStates.Invisible;
                        gridShop.Visibility = ViewStates.Invisible;

                        gridPlayerScore.Visibility = ViewStates.Visible;

                        break;
                    }
                case GameManager.GAME_STATE.SHOP:
                    {
                        gridGamePage.Visibility = ViewStates.Invisible;
                        gridMenuPage.Visibility = ViewStates.Invisible;
                        gridEarnCoin.Visibility = ViewStates.Invisible;
                        gridPlayerScore.Visibility = ViewStates.Invisible;
                        gridHelp.Visibility = ViewStates.Invisible;

                        gridShop.Visibility = ViewStates.Visible;
                        break;
                    }
            }
        }

        /// <summary>
        /// CurrentState is written first because EnableCurrentState and InitAds both read it. Each
        /// case loads the data its screen needs before or around showing it.
        /// </summary>
        public void ChangeToState(GameManager.GAME_STATE state)
        {
            GameManager.CurrentState = state;

            switch (GameManager.CurrentState)
            {
                case GameManager.GAME_STATE.MAIN_MENU:
                    {
                        EnableCurrentState();
                        break;
                    }
                case GameManager.GAME_STATE.GAME_PAGE:
                    {                        
                        EnableCurrentState();                        
                        InitAds();

                        // GameManager.IsPause decides whether the game screen starts a fresh load
                        // or resumes a paused game.
                        if (GameManager.IsPause == false)
                        {
                            GameManager.GetInstance().StartLoadingState();
                        }
                        else
                        {
                            GameManager.GetInstance().ResumeGame();
                        }
                        break;
                    }
                case GameManager.GAME_STATE.EARN_COIN:
                    {
                        // Coins are reloaded before EarnCoinNotifyCoin so that the label shows the
                        // stored total.
                        CoinManager.GetInstance().LoadCoin();
                        _isChangingtoShopState = false;
                                               
                        EarnCoinNotifyCoin();

                        EnableCurrentState();
                        InitAds();

                        break;
                    }
                case GameManager.GAME_STATE.SHOP:
                    {
                        CoinManager.GetInstance().LoadCoin();
                        EnableCurrentState();
                        _isChangingtoShopState = false;
                        break;
                    }
                case GameManager.GAME_STATE.HELP:
                    {
                        EnableCurrentState();
                        break;
                    }
                case GameManager.GAME_STATE.SCORE:
                    {
                        // Scores are loaded before the grid is shown, and LoadPlayerScore also
                        // closes any open add panel.
                        LoadPlayerScore();
                        EnableCurrentState();
                        break;
                    }
            }
        }

        /// <summary>
        /// The back key goes to OnBackKeyPress, and base.OnKeyDown is not called for it. All other
        /// keys get the default handling.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                OnBackKeyPress();
                return false;
            }
            else
                return base.OnKeyDown(keyCode, e);
        }

        /// <summary>
        /// An open popup takes the back key first. Otherwise the action depends on the current
        /// state. The method always returns 0.
        /// </summary>
        public int OnBackKeyPress()
        {
            SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.MENU_BACK);

            if (isPopUpActived)
            {
                PopupBackkeyProcess();
                return 0;
            }
          

            switch (GameManager.CurrentState)
            {
                case GameManager.GAME_STATE.MAIN_MENU:
                    {
                        //main menu

                        string cap = "Exit";
                        // The exit prompt uses OK/Cancel labels. Only OK acts, through the
                        // EXIT_GAME case.
                        string body = "Do you want exit game?";
                        ShowMessage(cap, body, false, LOCATION.EXIT_GAME);
                        break;
                    }
                case GameManager.GAME_STATE.GAME_PAGE:
                    {
                        // The game manager handles back itself. A result of 2 makes the activity
                        // destroy the game manager, and any other result needs no further action
                        // here.
                        if (GameManager.GetInstance().ProcessBackkey() == 2)
                        {
                            GameManager.GetInstance().Destroy();
                        }

                        break;
                    }
                case GameManager.GAME_STATE.EARN_COIN:
                    {
                        // IsGoToShop marks that this screen was opened from the game. Back then
                        // returns to GAME_PAGE and clears the flag, and otherwise it returns to
                        // the main menu.
                        if (GameManager.IsGoToShop)
                        {
                            GameManager.IsGoToShop = false;
                            ChangeToState(GameManager.GAME_STATE.GAME_PAGE);
                        }
                        else
                        {
                            ChangeToState(GameManager.GAME_STATE.MAIN_MENU);
                        }

                        break;
                    }

                case GameManager.GAME_STATE.SHOP:
                    {
                        if (GameManager.IsGoToShop)
                        {
                            GameManager.IsGoToShop = false;
                            ChangeToState(GameManager.GAME_STATE.GAME_PAGE);
                        }
                        else
                        {
                            ChangeToState(GameManager.GAME_STATE.MAIN_MENU);
                        }





                        break;
                    }
                case GameManager.GAME_STATE.HELP:
                    {
                        ChangeToState(GameManager.GAME_STATE.MAIN_MENU);
                        break;
                    }
                case GameManager.GAME_STATE.SCORE:
                    {
                        // Leaves for the menu only when the add panel was not open. Otherwise the
                        // first press just closes the panel.
                        if (ProcessPlayerScoreBackkey())
                        {
                            ChangeToState(GameManager.GAME_STATE.MAIN_MENU);
                        }
                        break;
                    }
            }

            return 0;
        }



        /// <summary>
        /// Ends the app by killing its own process id. Nothing after the call runs.
        /// </summary>
        private void Destroy()
        {
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }


        /// <summary>
        /// Releases the banner. If a game is in progress, it ends and destroys the game manager's
        /// session before the base teardown.
        /// </summary>
        protected override void OnDestroy()
        {
            if (mAdView != null)
            {
                mAdView.Destroy();
            }


            if (GameManager.CurrentState == GameManager.GAME_STATE.GAME_PAGE)
            {
                GameManager.GetInstance().EndGame();
                GameManager.GetInstance().Destroy();
            }

            base.OnDestroy();
        }



        
        #region Ads
        /// <summary>
        /// Listener for the banner, holding the activity so that it can refresh the earn-coin
        /// label.
        /// </summary>
        private class AdListener : Android.Gms.Ads.AdListener
        {
            public Activity1 Activity
            {
                get;
                set;
            }

            public AdListener(Activity1 activity1)
            {
                this.Activity = activity1;
            }

            /// <summary>
            /// Every ad close adds 3 coins and saves them, whatever the current screen. The label
            /// is refreshed only while the earn-coin screen is showing.
            /// </summary>
            public override void OnAdClosed()
            {
                CoinManager.GetInstance().AddCoin(3);
                CoinManager.GetInstance().SaveCoin();
                if (GameManager.CurrentState == GameManager.GAME_STATE.EARN_COIN)
                {
                    Activity.EarnCoinNotifyCoin();
                }
            }
            /// <summary>
            /// Marks in CoinManager that an ad has loaded.
            /// </summary>
            public override void OnAdLoaded()
            {
                CoinManager.GetInstance().IsLoadLocalAdd = true;
                
            }
            /// <summary>
            /// Only the network-error code sets the same flag as a successful load. Other error
            /// codes leave it unchanged.
            /// </summary>
            public override void OnAdFailedToLoad(int errorCode)
            {
                base.OnAdFailedToLoad(errorCode);
                if(errorCode==AdRequest.ErrorCodeNetworkError)
                {
                    CoinManager.GetInstance().IsLoadLocalAdd = true;
                    
                }
            }

            public override void OnAdOpened()
            {

            }
            public override void OnAdLeftApplication()
            {

            }
        }

        #endregion
    }
}
