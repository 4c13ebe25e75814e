/*
 * Singleton holding the player's level, experience and named float stats. IncreaseXp adds
 * experience, raises OnXpGained with the gain, and levels up once the total reaches xpToLevel.
 * Stat access goes by name through the assigned PlayerStatsObject.
 */
using System;
using UnityEngine;

namespace Player
{
    public class PlayerStats : MonoBehaviour
    {
        [SerializeField] private long level = 1;
        public long xpToLevel = 100;
        public static PlayerStats Instance;
        [SerializeField] private PlayerStatsObject statsItem;
        [SerializeField] private long xp;

        public OnLevelUpDelegate OnLevelUp;
        public OnXpGainedDelegate OnXpGained;

        private void Awake()
        {
            // Later copies destroy their own object, so Instance stays the first one.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(this);
        }

        private void DoLevelUp()
        {
            level++;
            // Experience resets to 0, dropping any excess over the threshold. The next threshold
            // is level squared times 100, so level 2 needs 400 and level 3 needs 900.
            xp = 0;
            xpToLevel = (long)Math.Pow(level, 2) * 100;
            OnLevelUp?.Invoke(level);
        }

        public void IncreaseXp(long amount)
        {
            xp += amount;
            // OnXpGained fires before any level-up, so listeners see the gain before OnLevelUp.
            OnXpGained?.Invoke(amount);
            if (xp >= xpToLevel)
            {
                DoLevelUp();
            }
        }

        public void SetStatByName(string statName, float value)
        {
            if (statsItem == null)
            {
                return;
            }

            // The first stat with a matching name is used. Unknown names or a missing asset change
            // nothing.
            var index = statsItem.stats.FindIndex(x => x.name == statName);
            if (index == -1)
            {
                return;
            }

            statsItem.stats[index].value = value;
        }
        public void IncreaseStatByName(string statName, float value)
        {
            if (statsItem == null)
            {
                return;
            }

            var index = statsItem.stats.FindIndex(x => x.name == statName);
            if (index == -1)
            {
                return;
            }

            statsItem.stats[index].value += value;
        }
        public float GetStatByName(string statName)
        {
            if (statsItem == null)
            {
                return 0f;
            }

            var index = statsItem.stats.FindIndex(x => x.name == statName);
            if (index == -1)
            {
                return 0f;
            }

            return statsItem.stats[index].value;
        }
    }
}
