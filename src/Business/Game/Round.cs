/*
 * Holds one round: its hash, the answers offered and the correct answer.
 */
using UnityEngine;

namespace Assets.Scripts.Business.Game
{
    public class Round
    {
        public string Hash;

        public string[] Answers;

        public string CorrectAnswer;

    }
}
