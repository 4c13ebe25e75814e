/*
 * Builds health and experience bars under the Bars child of the object tagged PlayerUI and keeps
 * them updated through events. Damage lowers the health bar, experience gains fill the xp bar, and
 * each level-up empties it and takes the new threshold as its maximum. If Bars is missing, Start
 * returns before creating or subscribing anything.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    [RequireComponent(typeof(Health))]
    [RequireComponent(typeof(PlayerStats))]
    public class PlayerUI : MonoBehaviour
    {
        [SerializeField] private GameObject barPrefab;
        private GameObject _ui;
        private GameObject _bars;
        private Slider _healthBar;
        private Slider _xpBar;
        private Health _health;
        [SerializeField] private Color healthColor;
        [SerializeField] private Color xpColor;

        private void Start()
        {
            _health = GetComponent<Health>();
            _ui = GameObject.FindWithTag("PlayerUI");
            _bars = _ui.GetChildByName("Bars");
            if (_bars == null)
            {
                return;
            }

            // The health bar starts at current health and afterwards moves only by damage amounts,
            // clamped to the range 0 to maxHealth.
            _healthBar = CreateSlider(healthColor, _health.currentHealth, _health.maxHealth);
            _xpBar = CreateSlider(xpColor, 0, PlayerStats.Instance.xpToLevel);
            _xpBar.maxValue = PlayerStats.Instance.xpToLevel;

            _health.OnDamage += UpdateHealthBar;
            PlayerStats.Instance.OnXpGained += UpdateXpBar;
            // IncreaseXp raises OnXpGained before OnLevelUp, so a gain that causes a level-up
            // first fills the bar and then resets it to 0.
            PlayerStats.Instance.OnLevelUp += _ => { ResetXpBar(); };
        }

        private Slider CreateSlider(Color color, float defaultValue, float maxValue)
        {
            var slider = Instantiate(barPrefab, _bars.transform).GetComponent<Slider>();
            slider.maxValue = maxValue;
            slider.value = defaultValue;
            SetSliderColor(slider.gameObject, color);
            return slider;
        }

        private void UpdateHealthBar(float dmg)
        {
            _healthBar.value = Mathf.Clamp(_healthBar.value - dmg, 0, _health.maxHealth);
        }

        private void UpdateXpBar(long xp)
        {
            _xpBar.value = Mathf.Clamp(_xpBar.value + xp, 0, PlayerStats.Instance.xpToLevel);
        }

        private void ResetXpBar()
        {
            _xpBar.value = 0;
            _xpBar.maxValue = PlayerStats.Instance.xpToLevel;
        }

        private void SetSliderColor(GameObject obj, Color color)
        {
            var fillArea = obj.GetChildByName("Fill Area");
            if (fillArea == null)
            {
                return;
            }

            // The bar colour is applied to the Image on the first child of Fill Area.
            fillArea.transform.GetChild(0).GetComponent<Image>().color = color;
        }
    }
}
