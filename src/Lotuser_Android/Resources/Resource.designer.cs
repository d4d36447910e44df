// Written as the Android build writes it from Resources/: one constant for each id and layout.
namespace Lotuser_Android
{
	public partial class Resource
	{
		public partial class Id
		{
			public const int EarnCoinPage = 2131034112;
			public const int HelpPage = 2131034113;
			public const int PlayerScorePage = 2131034114;
			public const int PopupPage = 2131034115;
			public const int ShopPage = 2131034116;
			public const int btnAddNewScore = 2131034117;
			public const int btnEarnCoin = 2131034118;
			public const int btnHelp = 2131034119;
			public const int btnPlayGame = 2131034120;
			public const int btnPlayerScore = 2131034121;
			public const int btnPopupCancel = 2131034122;
			public const int btnPopupOk = 2131034123;
			public const int btnRating = 2131034124;
			public const int btnShop = 2131034125;
			public const int gameLayout = 2131034126;
			public const int gridAddNewScore = 2131034127;
			public const int gridEarnCoin = 2131034128;
			public const int gridEarnCoinAdmob = 2131034129;
			public const int gridGamePage = 2131034130;
			public const int gridGamePageAdmobView = 2131034131;
			public const int gridHelp = 2131034132;
			public const int gridMenuPage = 2131034133;
			public const int gridPlayerScore = 2131034134;
			public const int gridPopup = 2131034135;
			public const int gridShop = 2131034136;
			public const int imgBackground = 2131034137;
			public const int lstViewPlayerScore = 2131034138;
			public const int popuplayout22 = 2131034139;
			public const int txtAddPlayerName = 2131034140;
			public const int txtEarnCoinPrice1 = 2131034141;
			public const int txtEarnCoinTotal = 2131034142;
			public const int txtGameMode = 2131034143;
			public const int txtIsWon = 2131034144;
			public const int txtLevel = 2131034145;
			public const int txtPlayerName = 2131034146;
			public const int txtPopupBody = 2131034147;
			public const int txtPopupTitle = 2131034148;
			public const int txtScore = 2131034149;
			public const int txtTotalTime = 2131034150;
		}

		public partial class Layout
		{
			public const int EarnCoin = 2130903040;
			public const int Help = 2130903041;
			public const int Main = 2130903042;
			public const int PlayerScore = 2130903043;
			public const int PlayerScoreItem = 2130903044;
			public const int PopupView = 2130903045;
			public const int Shop = 2130903046;
		}
	}
}
