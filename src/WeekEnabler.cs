/*
 * Shows the daily reward calendar for the current run of consecutive days. It picks the week panel
 * that holds today, adds a DailyRewardButton to today's day object and starts its claim, then puts
 * check marks on the earlier days of that week. ConsecutiveDaysPlayed counts from 1, while _days
 * and _dailyRewards are indexed from 0.
 */
using UnityEngine;

public class WeekEnabler : MonoBehaviour {
    [SerializeField]
    private GameObject[] _weeks;
    [SerializeField]
    private GameObject[] _days;
    [SerializeField]
    private Rewards[] _dailyRewards;
    [SerializeField]
    private GameObject _checkMark;
    [SerializeField]
    private GameObject _closeButton;
    [SerializeField]
    private GameObject _gemBurst;
    [SerializeField]
    private GameObject _goatBurst;
    [SerializeField]
    private GameObject _rewardText;
    [SerializeField]
    private GameObject _sparkle;
    [SerializeField]
    private AudioClip _gemClick;
    [SerializeField]
    private AudioClip _goatClick;
    
    [SerializeField]
    private int _daysPerWeek = 5;

    private int _weekNum            = 0;

    Vector3 _checkMarkLocalPlacement = new Vector3(-.15f, -.7f, -.5f);

    private void Start() {
        // DetermineWeek runs as an argument before InitializeReward, so _weekNum is already set
        // when the check marks are counted.
        InitializeReward(DetermineWeek(Interface.Instance.ConsecutiveDaysPlayed), (Interface.Instance.ConsecutiveDaysPlayed - 1));
    }
    
    private GameObject DetermineWeek(int day) {
        for(int i = 0; i < _weeks.Length; i++) {
            // With five days per week, day 7 fails week 0 (7 > 5) and matches week 1 (7 <= 10). If
            // no week holds the day, null is returned and _weekNum stays 0.
            if(day <= (_daysPerWeek * (i+1))) {
                _weekNum = i;
                return _weeks[i];
            }
        }
        return null;
    }
    
    private void InitializeReward(GameObject week, int day) {
        if(week != null) {
            week.SetActive(true);
        }
        else {
            Debug.LogError("Week is null.  Error in DetermineWeek.");
        }
        
        DailyRewardButton rewardButton = _days[day].AddComponent<DailyRewardButton>();
        rewardButton.SetImportantObjects(gameObject, _checkMark, _closeButton, _gemBurst, _goatBurst, _rewardText, _sparkle, 
            _dailyRewards[day], _dailyRewards[day].Gems > 0 ? _gemClick : _goatClick);
        StartCoroutine(rewardButton.GetDailyReward());
        
        int daysBeforeToday = _daysPerWeek * _weekNum;
        // Marks days from the start of the week up to yesterday; day index 6 in week 1, with five
        // days per week, gives 6 - 5 = 1 mark, on _days[5].
        for(int i = (day - daysBeforeToday), j = 0; j < i; j++) {
            GameObject checkClone               = Instantiate(_checkMark) as GameObject;
            checkClone.transform.parent         = _days[(j + daysBeforeToday)].transform;
            checkClone.transform.localPosition  = _checkMarkLocalPlacement;
            // Scaled by this object's x scale, matching the check mark the button adds for today.
            checkClone.transform.localScale    *= transform.localScale.x;
        }
    }
}
