/*
 * Keeps the running score, animates floating +N labels that fly toward the score display, and
 * saves and loads the high-score list. SetAnimationAddScore queues a label; Update moves queued
 * labels into the active list, moves each active one along a straight line for 1500 ms, and on
 * arrival calls AddToScore so the points count up into _score over half a second. Render draws the
 * score, its caption and every active label. SaveScore and LoadScore write and read GameManager's
 * PlayerScore list as a binary isolated-storage file that begins with a fixed marker integer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;

namespace LotuserLib
{
    /// <summary>
    /// State for one flying label: start and end points, current position, points carried, optional
    /// combo multiplier, elapsed time and alpha. Update changes these in place, so Render sees the
    /// latest values in the same frame.
    /// </summary>
    public class AnimScoreData
    {
        /// <summary>
        /// Stays 0 unless the multiplier passed in is 2 or more; Render shows the combo text only
        /// in that case.
        /// </summary>
        public int _multiX { get; set; }
        public bool _isAnimAddScore { get; set; }
        public int _timeActiveAnimAddScore { get; set; }
        public int _timeSpentAnimAddScore { get; set; }
        public int _numScoreAnimAdd { get; set; }
        public int _distanceXAnimScore { get; set; }
        public int _distanceYAnimScore { get; set; }
        public bool _isMoveUp { get; set; }
        public float _alphaAnim { get; set; }
        public int _tempYAnimScore { get; set; }
        public Vector2 _StartPosAnimScore { get; set; }
        public Vector2 _EndPosAnimScore { get; set; }
        public Vector2 _tempPosMove { get; set; }
    }
    public class ScoreManager
    {
        #region Vars
        /// <summary>
        /// Displayed score; while a count-up runs it includes the part of the pending amount
        /// credited so far.
        /// </summary>
        private int _score;
        
        private SpriteBatch _spriteBatch;
        private Rectangle _rectTitle;
        private Rectangle _rectScore;
        /// <summary>
        /// _timeToAdd counts the milliseconds of the current count-up, _tempScore is how much of
        /// _addScore has been credited so far, and _totalAddTimeSecond is the count-up's length in
        /// seconds.
        /// </summary>
        private int _timeToAdd;
        private float _tempScore;
        private float _totalAddTimeSecond;
        private bool _isAdding;
        /// <summary>
        /// Labels wait in _lsSourceAnimScore until Update moves them to _lsProcessedAnimScore,
        /// where they are animated and drawn.
        /// </summary>
        private List<AnimScoreData> _lsSourceAnimScore;
        private List<AnimScoreData> _lsProcessedAnimScore;
        /// <summary>
        /// Set to 2640 by Init; Update uses it to gate activation of queued labels.
        /// </summary>
        private int _timeActiveAnimAddScore;
        #endregion

        #region Private methods
        /// <summary>
        /// Full amount of the count-up currently running.
        /// </summary>
        private int _addScore;
        #endregion
        #region Public Methods       
        public int Score
        {
            get { return _score; }
        }

        public void ResetScore()
        {
            _score = 0;
        }

        /// <summary>
        /// Sets _score directly to the argument; unlike AddToScore there is no count-up.
        /// </summary>
        public void AddScore(int score)
        {
            _score = score;
        }

        static private ScoreManager _instance;
        /// <summary>
        /// Lazily creates the single shared instance; after ReleaseInstance the next call builds a
        /// fresh one whose Init must run again before Render.
        /// </summary>
        public static ScoreManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ScoreManager();
            }
            return _instance;
        }

        public static void ReleaseInstance()
        {
            _instance = null;
        }

        private ScoreManager()
        {
            _lsSourceAnimScore = new List<AnimScoreData>();
            _lsProcessedAnimScore = new List<AnimScoreData>();
        }
        /// <summary>
        /// Places the caption rectangle 30 pixels above the score rectangle near the bottom-right
        /// corner, primes the activation timer and zeroes the score; always returns 1.
        /// </summary>
        public int Init()
        {

            _spriteBatch = GameManager.GetInstance().m_SpriteBatch;
            // Initialize rectangle
            _rectTitle = new Rectangle(GameManager.ScreenWidth - 160, GameManager.ScreenHeight - 70, 200, 40);
            _rectScore = new Rectangle(GameManager.ScreenWidth - 160, GameManager.ScreenHeight - 40, 200, 40);
            _timeActiveAnimAddScore = 2640;
            ResetScore();
            return 1;
        }
        /// <summary>
        /// Begins a fresh count-up that also takes over what a running one has not yet added, so
        /// no points are lost.
        /// </summary>
        public void AddToScore(int score, float totalAddTimeSecond)
        {
            // Example: a count-up of 100 has credited 40 when 50 more arrives. The new target is
            // 50 + 100 − 40 = 110 while the 40 already in _score stays, so the total still ends
            // 150 higher.
            if (_isAdding)
            {
                score += _addScore - (int)_tempScore;
            }
            _isAdding = true;
            _addScore = score;
            _totalAddTimeSecond = totalAddTimeSecond;
            // Zeroing _tempScore matters because Update subtracts the previous credit before
            // adding the new one.
            _tempScore = 0;
            _timeToAdd = 0;
        }
        public void Destroy()
        {
            // Drops only the sprite batch reference; the score and both label lists are kept.
            _spriteBatch = null;
        }

        public void SetAnimationAddScore(Vector2 startPos, int scoreAdd)
        {
            // Passes multiplier 0, which shows a plain +N label.
            SetAnimationAddScore(startPos, scoreAdd, 0);
        }
        public void SetAnimationAddScore(Vector2 startPos, int scoreAdd, int multiX)
        {

            AnimScoreData animAddScore = new AnimScoreData();
            if(multiX >= 2)
            {
                animAddScore._multiX = multiX;
            }
            
            animAddScore._isAnimAddScore = true;
            animAddScore._StartPosAnimScore = startPos;
            // Every label flies to the same point near the score display, 90 pixels left of and 60
            // above the bottom-right corner.
            animAddScore._EndPosAnimScore = new Vector2(GameManager.ScreenWidth - 90, GameManager.ScreenHeight - 60);
            animAddScore._tempPosMove = startPos;
            animAddScore._numScoreAnimAdd = scoreAdd;
            animAddScore._alphaAnim = 1;
            // Distances are stored once so Update can interpolate by elapsed time: from (100, 200)
            // to (710, 420) on an 800×480 screen they are 610 and 220.
            animAddScore._distanceXAnimScore = (int)animAddScore._EndPosAnimScore.X - (int)animAddScore._StartPosAnimScore.X;
            animAddScore._distanceYAnimScore = (int)animAddScore._EndPosAnimScore.Y - (int)animAddScore._StartPosAnimScore.Y;
            // The label is only queued here; it is not drawn until Update activates it.
            _lsSourceAnimScore.Add(animAddScore);
        }
        /// <summary>
        /// Moves one label from the queue into the active list.
        /// </summary>
        private void ActiveAnimAddScore(AnimScoreData data)
        {
            _lsProcessedAnimScore.Add(data);
            _lsSourceAnimScore.Remove(data);
        }

        //Remove Processed data
        private void ProcessClearAnimScore()
        {
            // Removes labels whose animation has finished, so Update and Render stop walking them.
            for (int i = 0; i < _lsProcessedAnimScore.Count; i++)
            {
                if (_lsProcessedAnimScore[i]._isAnimAddScore == false)
                {
                    _lsProcessedAnimScore.Remove(_lsProcessedAnimScore[i]);
                }
            }
        }
        public void Update(int deltaTime)
        {
            // Finished labels are cleared first, before the foreach below, because the active list
            // cannot be changed while a foreach walks it.
            ProcessClearAnimScore();
            //Process source Animation AddScore
            if (_lsSourceAnimScore.Count > 0)
            {
                // The counter is clamped at 2640, not reset, so once it gets there every Update
                // with a queued label activates the oldest one, one label per frame.
                _timeActiveAnimAddScore += deltaTime;
                if (_timeActiveAnimAddScore >= 2640)
                {
                    _timeActiveAnimAddScore = 2640;
                    ActiveAnimAddScore(_lsSourceAnimScore[0]);
                }
            }

            //Process Adding score
            
            if (_isAdding == true)
            {
                _timeToAdd += deltaTime;
                // Removing the previous credit and adding the new one keeps _score equal to the
                // base plus the credit: for 100 points over 0.5 s the credit is 100 × 100 / 500 =
                // 20 after 100 ms and 40 after 200 ms, so the second frame nets +20.
                _score -= (int)_tempScore;
                _tempScore = Math.Min(_addScore, _timeToAdd * _addScore / (_totalAddTimeSecond * 1000));
                _score += (int)_tempScore;
                // The credit is capped at _addScore, so a frame that overshoots the time limit
                // adds no more than the amount.
                if (_timeToAdd >= _totalAddTimeSecond * 1000)
                {
                    _isAdding = false;
                }
            }

            //Process Processed Animation Add Score
            if (_lsProcessedAnimScore.Count >0)
            {
                foreach (var animScoreData in _lsProcessedAnimScore)
                {
                    if (animScoreData._isAnimAddScore)
                    {
                        animScoreData._timeSpentAnimAddScore += deltaTime;

                        // Position is linear in elapsed time and reaches the end point at 1500 ms:
                        // with distances 610 and 220, after 750 ms the offsets are 305 and 110.
                        int distanceX = (int)(animScoreData._timeSpentAnimAddScore * animScoreData._distanceXAnimScore / 1500f);
                        int distanceY = (int)(animScoreData._timeSpentAnimAddScore * animScoreData._distanceYAnimScore / 1500f);
                        bool isAfter = false;
                        Vector2 temp = animScoreData._StartPosAnimScore;
                        temp.X = animScoreData._StartPosAnimScore.X + distanceX;
                        temp.Y = animScoreData._StartPosAnimScore.Y + distanceY;
                        animScoreData._tempPosMove = temp;
                        // Arrival needs both coordinates at or past the end point; for a start
                        // above and left of it, that first holds at 1500 ms.
                        if (animScoreData._tempPosMove.Y >= animScoreData._EndPosAnimScore.Y && animScoreData._tempPosMove.X >= animScoreData._EndPosAnimScore.X)
                        {
                            isAfter = true;
                        }
                        // Alpha follows 1 − t/1500 only while it is above 0.5; after the first
                        // frame that brings it to 0.5 or below, it is no longer updated, so the
                        // label stays about half opaque until it arrives.
                        if (animScoreData._alphaAnim > 0.5f)
                        {
                            animScoreData._alphaAnim = 1 - (float)animScoreData._timeSpentAnimAddScore / 1500;
                        }
                        // Reached only when one frame pushes elapsed time from under 750 ms to
                        // over 1500 ms.
                        if (animScoreData._alphaAnim < 0)
                        {
                            animScoreData._alphaAnim = 0;
                        }
                        if (isAfter == true)
                        {
                            // Marking the label finished stops Render drawing it from this frame
                            // and lets ProcessClearAnimScore drop it on the next Update.
                            animScoreData._isAnimAddScore = false;
                            animScoreData._timeSpentAnimAddScore = 0;
                            // When the label arrives, its points are counted into the score over
                            // 0.5 s. A second arrival before that count ends carries the first
                            // one's remainder over.
                            GetInstance().AddToScore(animScoreData._numScoreAnimAdd, 0.5f);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any exception while drawing is caught and discarded, so a failed draw skips the rest of
        /// this frame's score output.
        /// </summary>
        public void Render()
        {
            try
            {
                FontManager.GetInstance().DrawString(Score.ToString(), _rectScore, FontManager.Alignment.Center, Color.White, FontManager.FONT_NAME.LARGE);
                FontManager.GetInstance().DrawString("SCORE", _rectTitle, FontManager.Alignment.Center, Color.White, FontManager.FONT_NAME.NORMAL);
                if (_lsProcessedAnimScore.Count > 0)
                {
                    foreach (var animScoreData in _lsProcessedAnimScore)
                    {
                        if (animScoreData._isAnimAddScore)
                        {
                            string text = string.Format("+{0}", animScoreData._numScoreAnimAdd);
                            if(animScoreData._multiX >= 2)
                            {
                                text = string.Format("Combo X{0} +{1}", animScoreData._multiX, animScoreData._numScoreAnimAdd);
                            }
                            // Labels are drawn in red, in the large font, with the animated alpha
                            // at their current position.
                            FontManager.GetInstance().DrawString(text, animScoreData._tempPosMove, new Color(1f, 0f, 0f, animScoreData._alphaAnim), FontManager.FONT_NAME.LARGE);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            
        }
        #endregion

        #region Event Handlers
        #endregion

        /// <summary>
        /// Recreates the scoredata file with the marker, then the list count and each entry's
        /// fields; LoadScore reads the same fields in the same order and types, so both sides must
        /// change together.
        /// </summary>
        public void SaveScore()
        {
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream isoFileStream = isoStore.OpenFile("scoredata", FileMode.Create))
                {
                    using (BinaryWriter writer = new BinaryWriter(isoFileStream))
                    {
                        // A write failure is swallowed; whatever was written before it stays in
                        // the file.
                        try
                        {
                            writer.Write(3072013);
                            List<PlayerScore> lsPlayerScore = GameManager.GetInstance().PlayerScoreManager;
                            // For a null or empty list only the marker is written; LoadScore's
                            // read of the count then hits the end of the stream, its catch ends
                            // loading and the list stays empty.
                            if (lsPlayerScore != null && lsPlayerScore.Count > 0)
                            {
                                writer.Write(lsPlayerScore.Count);
                                foreach (var item in lsPlayerScore)
                                {
                                    writer.Write(item.Score);
                                    writer.Write(item.PlayerName);
                                    writer.Write(item.GameMode);
                                    writer.Write(item.IsWon);
                                    writer.Write(item.Level);
                                    writer.Write(item.TotalTime);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        writer.Close();
                    }

                    isoFileStream.Close();
                }

                isoStore.Close();
            }
        }

        public void LoadScore()
        {
            // The in-memory list is cleared first, so a missing file, a wrong marker or a read
            // error leaves it empty or holding only the entries read before the error.
            GameManager.GetInstance().PlayerScoreManager.Clear();
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (isoStore.FileExists("scoredata"))
                {
                    // Open file
                    using (IsolatedStorageFileStream isoFileStream = new IsolatedStorageFileStream("scoredata", FileMode.Open, isoStore))
                    {
                        using (BinaryReader reader = new BinaryReader(isoFileStream))
                        {
                            try
                            {
                                int check = reader.ReadInt32();
                                // A file that does not start with the marker is ignored.
                                if (check != 3072013)
                                {
                                    reader.Close();
                                    isoFileStream.Close();
                                    isoStore.Close();
                                    return;
                                }
                                int count = reader.ReadInt32();
                                // A zero or negative count adds nothing.
                                while (count > 0)
                                {
                                    PlayerScore playerScore = new PlayerScore();
                                    playerScore.Score = reader.ReadInt32();
                                    playerScore.PlayerName = reader.ReadString();
                                    playerScore.GameMode = reader.ReadString();
                                    playerScore.IsWon = reader.ReadBoolean();
                                    playerScore.Level = reader.ReadInt32();
                                    // TotalTime is read as a 64-bit integer, so the saved value
                                    // has to be written as eight bytes.
                                    playerScore.TotalTime = reader.ReadInt64();
                                    GameManager.GetInstance().PlayerScoreManager.Add(playerScore);
                                    count--;
                                }
                            }
                            catch (Exception)
                            {
                            }
                            reader.Close();
                        }

                        isoFileStream.Close();
                    }
                }

                isoStore.Close();
            }
        }
    }
}
