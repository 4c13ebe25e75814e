/*
 * On each level-up raised by PlayerStats, pauses the game and fills a container with buttons
 * offering random stat changes and random items. Clicking a button re-enables player actions and
 * applies that choice through PlayerStats or PlayerInventory. It then hides the container,
 * destroys all buttons and restores time. Only one instance survives, and it is kept across scene
 * loads.
 */
using System.Collections.Generic;
using Inventory;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public class PlayerLevelUpUI : MonoBehaviour
    {
        [SerializeField] private GameObject buttonPrefab;
        [SerializeField] private GameObject buttonContainer;
        [SerializeField] private List<StatsChangeItem> stats;
        [SerializeField] private List<ItemDetails> dropableItems;
        [SerializeField] private int randomStatsToGive = 3;
        [SerializeField] private int randomItemsToGive = 2;
        public static PlayerLevelUpUI Instance;
        
        /// <summary>
        /// A second copy destroys its own object, so Instance keeps the first one.
        /// </summary>
        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(this);
        }

        private void Start()
        {
            // Relies on PlayerStats.Instance already being set when Start runs. The level number
            // passed to the handler is ignored.
            PlayerStats.Instance.OnLevelUp += level => { ShowLevelUpButtons(); };
        }

        private void ShowLevelUpButtons()
        {
            // Player input is turned off and time scale is set to 0 until a button click restores
            // both.
            PlayerActions.Instance.OnDisable();
            buttonContainer.SetActive(true);
            // stops Time
            Time.timeScale = 0;

            // get random stats
            var statsList = new List<StatsChangeItem>();
            // Choices are drawn with replacement, so the same stat or item can appear twice. The
            // lists must not be empty: Random.Range(0, 0) returns 0, and indexing an empty list
            // throws.
            for (var i = 0; i < randomStatsToGive; i++)
            {
                var statIndex = Random.Range(0, stats.Count);
                statsList.Add(stats[statIndex]);
            }

            var itemsList = new List<ItemDetails>();
            for (var i = 0; i < randomItemsToGive; i++)
            {
                var itemIndex = Random.Range(0, dropableItems.Count);
                itemsList.Add(dropableItems[itemIndex]);
            }

            foreach (var curStats in statsList)
            {
                var button = Instantiate(buttonPrefab, buttonContainer.transform);
                // The float Random.Range includes both ends. A negative roll reads as a decrease
                // and shows its absolute value, so -1.5 displays as "Decrease ... by 1.50 Points".
                var value = Random.Range(curStats.minValue, curStats.maxValue);
                var changeType = value < 0 ? "Decrease" : "Increase";
                button.GetComponentInChildren<TextMeshProUGUI>().text =
                    $"{changeType} {curStats.buttonText} by {Mathf.Abs(value):0.00} Points";
                // The foreach variable is fresh on each iteration, so each listener keeps its own
                // stat and rolled value.
                button.GetComponent<Button>().onClick.AddListener(() =>
                {
                    PlayerActions.Instance.OnEnable();
                    OnLevelUpButtonClicked(curStats, value);
                });
            }

            foreach (var item in itemsList)
            {
                var button = Instantiate(buttonPrefab, buttonContainer.transform);
                button.GetComponentInChildren<TextMeshProUGUI>().text = "Get Item " + item.name;
                button.GetComponent<Button>().onClick.AddListener(() =>
                {
                    PlayerActions.Instance.OnEnable();
                    OnLevelUpButtonClicked(item);
                });
            }
        }

        private void OnLevelUpButtonClicked(StatsChangeItem item, float value)
        {
            Debug.Log("Level Up Button Clicked chosen " + item.buttonText);
            PlayerStats.Instance.IncreaseStatByName(item.statName, value);
            DestroyUi();
        }

        private void OnLevelUpButtonClicked(ItemDetails item)
        {
            Debug.Log("Level Up Button Clicked chosen Item " + item.name);
            // Grants exactly one unit of the chosen item.
            PlayerInventory.Instance.HandleItemPickup(item, 1, null);
            DestroyUi();
        }

        private void DestroyUi()
        {
            buttonContainer.SetActive(false);
            DestroyButtons();
            // continue time
            Time.timeScale = 1;
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame, so destroying children while iterating the
        /// transform skips none of them.
        /// </summary>
        private void DestroyButtons()
        {
            foreach (Transform child in buttonContainer.transform)
            {
                Destroy(child.gameObject);
            }
        }
    }
}
