/*
 * Stat data: a ScriptableObject list of named float values that PlayerStats reads and changes by
 * name, plus level-up options whose statName picks the entry and whose min and max bound the
 * rolled change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    [Serializable]
    [CreateAssetMenu(fileName = "PlayerStats", menuName = "Player/Stats", order = 0)]
    public class PlayerStatsObject : ScriptableObject
    {
        public List<PlayerStatsItem> stats = new List<PlayerStatsItem>();
    }

    [Serializable]
    public class PlayerStatsItem
    {
        public string name;
        public float value;
    }

    [Serializable]
    public class StatsChangeItem
    {
        public string statName;
        public string buttonText;
        public float minValue;
        public float maxValue;
    }
}
