/*
 * Turns real elapsed time into three timers: an energy refill, a daily reward flag and a rate-me
 * flag. Each Update measures the milliseconds since lastTimeChecked and feeds that delta to the
 * three fill methods. It then moves lastTimeChecked to now, so each stretch of time is counted
 * once. Each timer accumulates into a double in which 1.0 means one full period has passed.
 * PlayerDataLogic saves lastTimeChecked, energyAccumulator and dailyRewardAccumulator, but not
 * rateMeAccumulator.
 */
using System;
using UnityEngine;

public class RechargeTimeManager : Singleton<RechargeTimeManager>
{
    public double lastTimeChecked;
    public double energyAccumulator;
    public double dailyRewardAccumulator;
    public double rateMeAccumulator;

    private double timeNow;
    private double timeDelta;
    
    [Tooltip("each unit is a minute. So 3 units, means that energy will fill x units every three minutes.")]
    public double energyFillSpeed = 3;

    public int energyFillAmount = 1;
    /// <summary>
    /// Given in hours, unlike the two minute-based speeds; Start converts it with an extra factor
    /// of 60.
    /// </summary>
    public double dailyPrizeFillSpeed = 24;
    public double rateMeFillSpeed = 1;

    public delegate void RechargeEnergy(int energyAmount);

    /// <summary>
    /// Raised once for each energy unit that actually changed Energy, with energyFillAmount as its
    /// argument.
    /// </summary>
    public static event RechargeEnergy OnRechargeEnergy;


    private bool waitToUpdateOnce;

    public static RechargeTimeManager instance;

    public void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // Rewrites each period in place into a per-millisecond rate. For example, 3 minutes
        // becomes 1/180000, so 180000 ms of delta adds exactly 1.0. After Start these fields hold
        // rates, not periods.
        energyFillSpeed = 1 / (energyFillSpeed * 60 * 1000);
        rateMeFillSpeed = 1 / (rateMeFillSpeed * 60 * 1000);
        dailyPrizeFillSpeed = 1 / (dailyPrizeFillSpeed * 60 * 60 * 1000);

        // Without a restored clock, counting starts from now, so the first delta is not the whole
        // time since the epoch.
        if (lastTimeChecked <= 0)
        {
            timeNow = PriledexUtils.CalculateEpochMillis(DateTime.UtcNow);
            lastTimeChecked = timeNow;
        }

        //Keep this object in the scene (as we want to keep it along all scenes) but Start void
        //is only called once, since this obkect was not destroyed.
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        timeNow = PriledexUtils.CalculateEpochMillis(DateTime.UtcNow);
        timeDelta = (timeNow - lastTimeChecked);
        fillEnergyAccumulator(timeDelta);
        fillDailyPrizeAccumulator(timeDelta);
        fillRateMeAccumulator(timeDelta);
        lastTimeChecked = timeNow;
    }

    /// <summary>
    /// Energy progress bar value in 0..1: the fraction of the current refill period already
    /// elapsed.
    /// </summary>
    public float GetFillAmountUntilNextRecharge()
    {
        return Mathf.Clamp01((float) energyAccumulator);
    }

    public void fillEnergyAccumulator(double timeDelta)
    {
        // While energy is at or above the maximum, progress is discarded every frame, so the
        // refill period restarts from zero once energy drops.
        if (Singleton<ResourcesManager>.Instance.Energy >= Singleton<ResourcesManager>.Instance.MaxEnergy)
        {
            energyAccumulator = 0;
        }

        // A delta of 630000 ms (10.5 minutes at the default 3-minute period) adds 3.5. The loop
        // below turns that into three units, leaving 0.5.
        energyAccumulator += timeDelta * energyFillSpeed;

        int eneryRound = (int) energyAccumulator;

        //prevent looping if not necessary
        if (eneryRound > 0)
        {
            while (energyAccumulator > 1)
            {
                int energyBefore = Singleton<ResourcesManager>.Instance.Energy;
                Singleton<ResourcesManager>.Instance.Energy += energyFillAmount;

                //notify subscribers to the delegate
                if (OnRechargeEnergy != null && energyBefore != Singleton<ResourcesManager>.Instance.Energy)
                {
                    OnRechargeEnergy(energyFillAmount);
                    Singleton<PlayerDataLogic>.Instance.Save();
                }

                energyAccumulator--;
            } //while
        } //if
    }

    public void fillDailyPrizeAccumulator(double timeDelta)
    {
        // The daily timer runs only while no reward is waiting. Crossing 1.0 (24 hours by default)
        // makes the reward available, saves, and starts the next period from zero.
        if (!Singleton<GameLogicManager>.Instance.dailyRewardAble)
        {
            dailyRewardAccumulator += timeDelta * dailyPrizeFillSpeed;

            if (dailyRewardAccumulator > 1)
            {
                Singleton<GameLogicManager>.Instance.dailyRewardAble = true;
                Singleton<PlayerDataLogic>.Instance.Save();
                dailyRewardAccumulator = 0;
            }
        }
    }

    public void fillRateMeAccumulator(double timeDelta)
    {
        // Same pattern for the rate-me prompt, but without a save. While the prompt is showing,
        // the timer is held at zero.
        if (!Singleton<GameLogicManager>.Instance.showRateMe)
        {
            rateMeAccumulator += timeDelta * rateMeFillSpeed;

            if (rateMeAccumulator > 1)
            {
                Singleton<GameLogicManager>.Instance.showRateMe = true;
                rateMeAccumulator = 0;
            }
        }
        else
        {
            rateMeAccumulator = 0;
        }
    }
}
