using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Lotuser_Android
{
    /// <summary>
    /// The score list's adapter. It holds the list it is given, so the rows follow that list as it is
    /// cleared and refilled.
    /// </summary>
    public class PlayerScoreView : BaseAdapter
    {
        LayoutInflater _inflater;
        List<PlayerScoreData> _lstPlayerScore;

        public PlayerScoreView(Activity context, LayoutInflater inflater, List<PlayerScoreData> lstPlayerScore)
        {
            _inflater = inflater;
            _lstPlayerScore = lstPlayerScore;
        }

        /// <summary>
        /// Read from the held list on every call, so clearing or refilling that list changes the
        /// row count without a new adapter.
        /// </summary>
        public override int Count
        {
            get { return _lstPlayerScore.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled row is filled in place, and every field is set each time, so nothing from
            // the row's previous item stays.
            View view = convertView ?? _inflater.Inflate(Resource.Layout.PlayerScoreItem, null);
            PlayerScoreData item = _lstPlayerScore[position];
            view.FindViewById<TextView>(Resource.Id.txtPlayerName).Text = item.PlayerName;
            view.FindViewById<TextView>(Resource.Id.txtScore).Text = item.Score.ToString();
            view.FindViewById<TextView>(Resource.Id.txtLevel).Text = string.Format("Level {0}", item.Level);
            view.FindViewById<TextView>(Resource.Id.txtGameMode).Text = item.GameMode;
            view.FindViewById<TextView>(Resource.Id.txtTotalTime).Text = item.TotalTime;
            view.FindViewById<TextView>(Resource.Id.txtIsWon).Text = item.IsWon ? "Won" : "-";
            return view;
        }
    }
}
