/*
 * Each frame, evaluates the conditions whose flags are on. Once all of them hold in the same
 * frame, it stores achievementName as 1 in StatisticsManager.PlayerPrefs, asks the scene's
 * AchievementManager to show it and disables itself. Most conditions are negative: they hold at
 * level end (LevelEnd.ending) only if a sticky has-used flag was never set. The has-used flags
 * last for the component's lifetime, so one use rules the achievement out for the rest of the
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class Achievement : MonoBehaviour
{
    /// <summary>
    /// Key written to StatisticsManager.PlayerPrefs and name of the banner canvas.
    /// </summary>
    public string achievementName;
    public string descriptiveName;
    /// <summary>
    /// Recomputed from scratch every frame until it comes out true.
    /// </summary>
    public bool achieved = false;

    [Header("Physical Trigger Condition")]
    public bool physicalTriggerCondition = false;
    public List<TriggerBox> physicalTriggers = new List<TriggerBox>();
    public bool triggerOnSpecificPlayers = false;
    public List<PlayerMovement> specificPlayers = new List<PlayerMovement>();
    public bool triggerOnAllListedPlayers = false;
    /// <summary>
    /// Inverts the trigger condition: it then holds only at level end, and only if the triggers
    /// were never all satisfied at once.
    /// </summary>
    public bool doNotEnterTrigger = false;
    /// <summary>
    /// Counts a trigger only when exactly one object, of any kind, is inside it; ignored when
    /// triggerOnSpecificPlayers is on.
    /// </summary>
    public bool onlyOnePlayer = false;
    public bool allTriggersSatisfied = false;
    bool physicalTriggerConditionSatisfied = false;

    [Header("Do Not Allow Magnetism Condition")]
    public bool doNotAllowMagnetismCondition = false;
    bool doNotAllowMagnetismConditionSatisfied = false;

    [Header("Activator Conditions")]
    public bool buttonCondition = false;
    public List<ButtonBehavior> buttons = new List<ButtonBehavior>();
    public bool toggleCondition = false;
    public List<ToggleBehavior> toggles = new List<ToggleBehavior>();
    public bool deleterCondition = false;
    public List<Deleter> deleters = new List<Deleter>();
    /// <summary>
    /// Lets the magnetism, button and toggle conditions hold before the level ends while nothing
    /// has been used yet; it does not affect the trigger or time conditions.
    /// </summary>
    public bool evaluateBeforeEndOfLevel = false;

    [Header("Time Condition")]
    public bool timeCondition = false;
    /// <summary>
    /// Seconds measured from Start.
    /// </summary>
    public float timeLimit;
    bool buttonConditionSatisfied = false;
    bool toggleConditionSatisfied = false;
    bool deleterConditionSatisfied = false;
    bool timeConditionSatisfied = false;

    /// <summary>
    /// Sticky flags: set once and never cleared, so a single use or entry lasts for the whole
    /// scene.
    /// </summary>
    bool hasEnteredTrigger = false;
    bool hasMagnetized = false;
    bool hasUsedButton = false;
    bool hasUsedToggle = false;
    float startingTime;

    private void Start()
    {
        // Reference point for the time condition's elapsed time.
        startingTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (physicalTriggerCondition)
        {
            // Re-evaluated every frame; the sub-checks carry their own sticky state.
            physicalTriggerConditionSatisfied = EvaluatePhysicalTriggerCondition();
        }

        if (doNotAllowMagnetismCondition)
        {
            doNotAllowMagnetismConditionSatisfied = EvaluateDoNotAllowMagnetCondition();
        }

        if (buttonCondition)
        {
            buttonConditionSatisfied = EvaluateButtonCondition();
        }

        if (toggleCondition)
        {
            toggleConditionSatisfied = EvaluateToggleCondition();
        }

        if (deleterCondition)
        {
            // A deletion stays counted until the other conditions hold too.
            deleterConditionSatisfied |= EvaluateDeleterCondition();
        }

        if (timeCondition)
        {
            timeConditionSatisfied = EvaluateTimeCondition();
        }

        // One entry per enabled condition, so disabled conditions cannot block the result.
        List<bool> conditionSatisfactions = new List<bool>();
        if (physicalTriggerCondition)
        {
            if (physicalTriggerConditionSatisfied)
            {
                conditionSatisfactions.Add(true);
            }
            else
            {
                conditionSatisfactions.Add(false);
            }
        }
        if (doNotAllowMagnetismCondition)
        {
            if (doNotAllowMagnetismConditionSatisfied)
            {
                conditionSatisfactions.Add(true);
            }
            else
            {
                conditionSatisfactions.Add(false);
            }
        }
        if (buttonCondition)
        {
            if (buttonConditionSatisfied)
            {
                conditionSatisfactions.Add(true);
            }
            else
            {
                conditionSatisfactions.Add(false);
            }
        }
        if (toggleCondition)
        {
            if (toggleConditionSatisfied)
            {
                conditionSatisfactions.Add(true);
            }
            else
            {
                conditionSatisfactions.Add(false);
            }
        }
        if (deleterCondition)
        {
            if (deleterConditionSatisfied)
            {
                conditionSatisfactions.Add(true);
            }
            else
            {
                conditionSatisfactions.Add(false);
            }
        }
        if (timeCondition)
        {
            if (timeConditionSatisfied)
            {
                conditionSatisfactions.Add(true);
            }
            else
            {
                conditionSatisfactions.Add(false);
            }
        }

        // With no condition enabled the list is empty and the achievement is granted on the first
        // frame.
        achieved = true;
        foreach (bool s in conditionSatisfactions)
        {
            if (s == false)
            {
                achieved = false;
                break;
            }
        }

        if (achieved)
        {
            StatisticsManager.PlayerPrefs.SetInt(achievementName, 1);
            StatisticsManager.PlayerPrefs.Save();
            print("Set PlayerPref " + achievementName + " to 1");
            // Calls ShowAchievement on the first AchievementManager found, which spawns a banner
            // canvas destroyed after 20 seconds.
            FindFirstObjectByType<AchievementManager>().ShowAchievement(this);
            // Disabling stops Update, so the save and banner happen only once.
            enabled = false;

            print("You achieved " + descriptiveName + "!");
        }
    }

    bool EvaluatePhysicalTriggerCondition()
    {
        // Collects one bool per trigger; the hasUpdated checks keep each trigger from adding more
        // than one entry.
        List<bool> triggerInformation = new List<bool>();

        foreach (TriggerBox t in physicalTriggers)
        {
            bool hasUpdated = false;

            // With specific players, all-listed mode needs every listed player inside; otherwise
            // one listed player inside is enough.
            if (triggerOnSpecificPlayers)
            {
                bool falseFound = false;

                foreach (PlayerMovement p in specificPlayers)
                {
                    if (triggerOnAllListedPlayers)
                    {
                        if (!t.objectsInTrigger.Contains(p.gameObject))
                        {
                            falseFound = true;
                        }
                    }
                    else
                    {
                        if (t.objectsInTrigger.Contains(p.gameObject))
                        {
                            if (!hasUpdated)
                            {
                                triggerInformation.Add(true);
                            }
                            hasUpdated = true;
                        }
                    }
                }

                // In all-listed mode the loop never sets hasUpdated, so the result is always added
                // here; an empty player list then counts as true.
                if (!hasUpdated)
                {
                    if (triggerOnAllListedPlayers)
                    {
                        if (falseFound)
                        {
                            if (!hasUpdated)
                            {
                                triggerInformation.Add(false);
                            }
                            hasUpdated = true;
                        }
                        else
                        {
                            if (!hasUpdated)
                            {
                                triggerInformation.Add(true);
                            }
                            hasUpdated = true;
                        }
                    }

                    // Reached only in any-listed mode when no listed player was inside, where
                    // triggerOnAllListedPlayers is false, so this adds false.
                    if (!hasUpdated)
                    {
                        triggerInformation.Add(triggerOnAllListedPlayers);
                    }
                    hasUpdated = true;
                }
            }
            else if (onlyOnePlayer)
            {
                // Count includes every tracked object, so two objects inside, or none, fail this
                // trigger.
                if (t.objectsInTrigger.Count == 1)
                {
                    if (!hasUpdated)
                    {
                        triggerInformation.Add(true);
                    }
                    hasUpdated = true;
                }
                else
                {
                    if (!hasUpdated)
                    {
                        triggerInformation.Add(false);
                    }
                    hasUpdated = true;
                }
            }
            else
            {
                if (t.objectsInTrigger.Count > 0)
                {
                    if (!hasUpdated)
                    {
                        triggerInformation.Add(true);
                    }
                    hasUpdated = true;
                }
                else
                {
                    if (!hasUpdated)
                    {
                        triggerInformation.Add(false);
                    }
                    hasUpdated = true;
                }
            }
        }

        // Holds when every trigger is satisfied, e.g. [true, true]; [true, false] fails. An empty
        // trigger list also counts as satisfied.
        if (!triggerInformation.Contains(false))
        {
            hasEnteredTrigger = true;
            if (!doNotEnterTrigger)
            {
                return true;
            }
        }

        // Inverse mode: true only once the level is ending and the triggers were never all
        // satisfied together.
        if (doNotEnterTrigger && FindFirstObjectByType<LevelEnd>().ending && !hasEnteredTrigger)
        {
            return true;
        }

        return false;
    }

    bool EvaluateDoNotAllowMagnetCondition()
    {
        LevelEnd levelEnd = FindFirstObjectByType<LevelEnd>();
        // Looks at every player in the scene each frame, not a configured list. LevelEnd magnetizes
        // every player as the level ends, which is not a player's use.
        foreach (PlayerMovement p in FindObjectsByType<PlayerMovement>(FindObjectsSortMode.None))
        {
            if (p.magnetized && !(levelEnd != null && levelEnd.ending))
            {
                hasMagnetized = true;
            }
        }

        // Holds at level end, or earlier with evaluateBeforeEndOfLevel, only if no player was
        // magnetized before the ending began.
        if ((evaluateBeforeEndOfLevel || FindFirstObjectByType<LevelEnd>().ending) && !hasMagnetized)
        {
            return true;
        }

        return false;
    }

    bool EvaluateButtonCondition()
    {
        foreach (ButtonBehavior b in buttons)
        {
            // Any state other than unpressed counts as a use.
            if (b.state != ButtonBehavior.ButtonState.unpressed)
            {
                hasUsedButton = true;
            }
        }

        // Once any listed button has been used, this stays false for the rest of the scene.
        if ((evaluateBeforeEndOfLevel || FindFirstObjectByType<LevelEnd>().ending) && !hasUsedButton)
        {
            return true;
        }

        return false;
    }

    bool EvaluateToggleCondition()
    {
        foreach (ToggleBehavior t in toggles)
        {
            // Any state other than inactive counts as a use.
            if (t.state != ToggleBehavior.ToggleState.inactive)
            {
                hasUsedToggle = true;
            }
        }

        if ((evaluateBeforeEndOfLevel || FindFirstObjectByType<LevelEnd>().ending) && !hasUsedToggle)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Treats the deleter's flag as a one-shot event and clears it, so this is true only in the
    /// frame it is consumed; Update keeps the result.
    /// </summary>
    bool EvaluateDeleterCondition()
    {
        // Returns at the first flagged deleter after clearing only its flag; other flagged
        // deleters are consumed on later frames.
        foreach (Deleter d in deleters)
        {
            if (d.achievementDeleted)
            {
                d.achievementDeleted = false;
                return true;
            }
        }

        return false;
    }

    bool EvaluateTimeCondition()
    {
        // Not sticky: holds only in frames where the level is ending and elapsed time is within
        // the limit. E.g. Start at 5 s, limit 60 s, ending at 64 s gives 59 ≤ 60, true; ending at
        // 66 s gives 61, false.
        if (Time.time - startingTime <= timeLimit && FindFirstObjectByType<LevelEnd>().ending)
        {
            return true;
        }

        return false;
    }
}
