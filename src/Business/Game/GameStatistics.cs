/*
 * Collects the statistics of one game. StartGame and EndGame stamp DateTime.Now, and GameDuration
 * subtracts the two, so the duration only means something once both have run. AddGoodCombo
 * lengthens the current run of good answers. ResetGoodCombo keeps that run in BestComboGood when
 * it is at least as long, then sets it to zero. EndGame also resets, so a run still going at the
 * end is counted.
 */
using System;

namespace Assets.Scripts.Business.Game
{
    public class GameStatistics
    {
        public System.TimeSpan GameDuration
        {
            get
            {
                return this._endTime - this._startTime;
            }
        }

        public int Score;

        public int GoodAnswers;

        public int BadAnswers;

        public int TotalRounds;

        public int BestComboGood { get; private set; }

        public int RoundsPlayed
        {
            get { return GoodAnswers + BadAnswers; }
        }
        public int RealTotalRounds;

        private DateTime _startTime;

        private DateTime _endTime;

        private int _currentComboGood = 0;

        public void StartGame()
        {
            this._startTime = DateTime.Now;
        }

        public void EndGame()
        {
            ResetGoodCombo();
            this._endTime = DateTime.Now;
        }

        public void AddGoodCombo()
        {
            this._currentComboGood++;
        }

        public void ResetGoodCombo()
        {
            if (this._currentComboGood >= BestComboGood)
            {
                this.BestComboGood = _currentComboGood;
            }

            this._currentComboGood = 0;
        }
    }
}
