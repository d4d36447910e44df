/*
 * Holds one process-wide flag for whether the game runs as a trial. GetInstance lazily creates the
 * single shared object, which starts in trial mode until SetFullVersion is called.
 */
namespace LotuserLib
{
    public class TNBManager
    {
        #region Member variables

        private bool _isTrialMode;
        private static TNBManager _instance;
        #endregion

        #region Properties

        public bool IsTrialMode
        {
            get { return _isTrialMode; }
        }

        #endregion

        #region Private  Methods

        private TNBManager()
        {
            _isTrialMode = true;
        }

        #endregion

        #region Public Methods

        public static TNBManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new TNBManager();
            }

            return _instance;
        }

        /// <summary>
        /// Stores the inverse of the argument, so passing true ends trial mode and passing false
        /// restores it.
        /// </summary>
        public void SetFullVersion(bool isFullMode)
        {
            _isTrialMode = !isFullMode;
        }

        public void OpenMarketPlace()
        {
        }
        #endregion
    }
}
