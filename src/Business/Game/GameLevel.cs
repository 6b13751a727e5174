/*
 * Holds one game level's tuning values, such as round duration, answer count and survival time
 * limits, as plain fields.
 */
namespace Assets.Scripts.Business.Game
{
    public class GameLevel
    {
        public string Name;

        public float RoundDuration;

        public int AnswersCount;

        public float AlterDuration;

        public int AlterCount;

        public int StartTimeLimitSurvival;
        public int TimeLimitBonusSurvival;
        public int PenaltyTimeSurvival;
        public float Multiplier;
    }
}
