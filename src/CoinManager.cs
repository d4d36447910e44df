namespace LotuserLib
{
    using Microsoft.Xna.Framework;
    using System;
    using System.IO;
    using System.IO.IsolatedStorage;

    /// <summary>
    /// Holds the player's coins, spends them with a short "-N" beside the count, draws the count in the
    /// bottom bar and keeps it in its own save file; one shared instance is reached through GetInstance.
    /// </summary>
    public class CoinManager
    {
        #region Vars
        private static CoinManager _instance;
        private int _coin;
        private Rectangle _rectCoin;
        private bool _isAnimRemoveCoin;
        private int _timeAnimRemoveCoin;
        private int _numRemoveCoin;

        /// <summary>
        /// How long the "-N" stays, in milliseconds.
        /// </summary>
        private const int TIME_ANIM_REMOVE_COIN = 1000;
        #endregion

        #region Public Members
        public int Coin
        {
            get { return _coin; }
        }

        /// <summary>
        /// Set once the banner has answered, loaded or failed on the network.
        /// </summary>
        public bool IsLoadLocalAdd { get; set; }
        #endregion

        #region Supported methods
        public static CoinManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new CoinManager();
            }
            return _instance;
        }

        public static void ReleaseInstance()
        {
            _instance = null;
        }

        private CoinManager()
        {
        }

        /// <summary>
        /// Lays out the count in the bottom bar, between the pause and add-time buttons. The count itself
        /// is kept; StartGame loads the saved one.
        /// </summary>
        public int Init()
        {
            _rectCoin = new Rectangle(60, GameManager.ScreenHeight - 60, 130, 60);
            _isAnimRemoveCoin = false;
            _timeAnimRemoveCoin = 0;
            return 1;
        }

        public void AddCoin(int coin)
        {
            _coin += coin;
        }

        /// <summary>
        /// Spends the coins at once and shows "-N" for a moment. Callers check the price first.
        /// </summary>
        public void SetRemoveCoinAnim(int coin)
        {
            _coin -= coin;
            _numRemoveCoin = coin;
            _timeAnimRemoveCoin = 0;
            _isAnimRemoveCoin = true;
            SoundManager.GetInstance().PlaySfx(SoundManager.SFXName.COIN);
        }
        #endregion

        #region Update and Render
        public void Update(int deltaTime)
        {
            if (!_isAnimRemoveCoin)
            {
                return;
            }
            _timeAnimRemoveCoin += deltaTime;
            if (_timeAnimRemoveCoin >= TIME_ANIM_REMOVE_COIN)
            {
                _isAnimRemoveCoin = false;
            }
        }

        /// <summary>
        /// The "-N" rises from the count while it shows.
        /// </summary>
        public void Render()
        {
            FontManager.GetInstance().DrawString(_coin.ToString(), _rectCoin, FontManager.Alignment.Center, Color.Yellow, FontManager.FONT_NAME.LARGE);
            if (_isAnimRemoveCoin)
            {
                int rise = _timeAnimRemoveCoin * 30 / TIME_ANIM_REMOVE_COIN;
                Rectangle rect = new Rectangle(_rectCoin.X, _rectCoin.Y - 30 - rise, _rectCoin.Width, 30);
                FontManager.GetInstance().DrawString(string.Format("-{0}", _numRemoveCoin), rect, FontManager.Alignment.Center, Color.Red, FontManager.FONT_NAME.LARGE);
            }
        }
        #endregion

        #region File Handle
        /// <summary>
        /// Save layout: an int marker, then the int count. It overwrites the whole file each time.
        /// </summary>
        public void SaveCoin()
        {
            using (IsolatedStorageFile fl = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream _stream = fl.OpenFile("coindata", FileMode.Create))
                {
                    using (BinaryWriter _bw = new BinaryWriter(_stream))
                    {
                        _bw.Write(3072013);
                        _bw.Write(_coin);
                    }
                }
            }
        }

        /// <summary>
        /// A missing file, or one whose marker does not match, leaves the count as it is.
        /// </summary>
        public void LoadCoin()
        {
            using (IsolatedStorageFile fl = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!fl.FileExists("coindata"))
                {
                    return;
                }
                using (IsolatedStorageFileStream _stream = new IsolatedStorageFileStream("coindata", FileMode.Open, fl))
                {
                    using (BinaryReader _br = new BinaryReader(_stream))
                    {
                        if (_br.ReadInt32() == 3072013)
                        {
                            _coin = _br.ReadInt32();
                        }
                    }
                }
            }
        }
        #endregion
    }
}
