/*
 * Keeps the player's cash and time-shift resources, each created on first access, plus a
 * reputation total made of three parts: a daily reputation that drains over real time, reputation
 * from bought items, and reputation summed from levels. Reputation.Init loads all three parts once
 * while the application is playing, forwards each part's OnChange to OnChangeOverall and hooks
 * DailyReputation.Update onto TimeController.OnUpdate. Several getters call Init first, so the
 * first read starts the whole setup. Daily and item values persist in PlayerPrefs and the last
 * drain time through AiUtilities.Preffs, while the level part is recomputed from LevelsManager
 * whenever ForceRecalculate runs.
 */
namespace GamePlay {
    using GamePlay.Resources;
    using System;
    using UnityEngine;

    /// <summary>
    /// Ниболее часто используемые ресурсы и репутация игрока.
    /// </summary>
    public static class PlayerResources
    {
        /// <summary>
        /// Starting amount, used only when the Cash instance is first built.
        /// </summary>
        public const int defaultStartCashValue = 100;

        static Cash _cash;

        /// <summary>
        /// Денньги игрока.
        /// </summary>
        public static Cash cash { get {
                // The Cash object is built on the first read and the same instance is returned
                // afterwards.
                if (_cash == null)
                {
                    _cash = new Cash(defaultStartCashValue, "softCurrency");
                }
                return _cash;
            }
        }
        static TimeShift _timeShift;

        /// <summary>
        /// Временной ресурс игрока.
        /// </summary>
        public static TimeShift timeShift
        {
            get
            {
                if (_timeShift == null)
                {
                    // Built with a prefs path, so the constructor loads the saved charge;
                    // subscribing only inside this branch keeps Update from being hooked onto
                    // TimeController.OnUpdate more than once.
                    _timeShift = new TimeShift("tsift");
                    TimeController.OnUpdate += _timeShift.Update;
                }
                return _timeShift;
            }
        }



        /// <summary>
        /// Репутация игрока.
        /// </summary>
        public static class Reputation
        {
            public static class DailyReputation
            {
                const int secondsInDay = 24 * 60 * 60;
                const int dailyConsume = 100;

                /// <summary>
                /// Zeroes the value, restarts the drain clock from now and persists the value; it
                /// raises no OnChange.
                /// </summary>
                public static void FullReset()
                {
                    _value = 0;
                    lastConsumed = DateTime.Now;
                    timeFromLastCheck = 0;
                    SaveValue();
                }

                public static int floorValue
                {
                    get
                    {
                        if (!inicialized)
                        {
                            Init();
                        }
                        // Clamps at zero and then truncates, so 3.7 gives 3.
                        return (int)Mathf.Max(0, _value);
                    }
                }
                public static int value
                {
                    get
                    {
                        if (!inicialized)
                        {
                            Init();
                        }
                        // Adding 0.5 before truncation rounds half up: 3.5 gives 4 and 3.4 gives
                        // 3; a negative value shows as 0.
                        return (int)Mathf.Max(0, _value + 0.5f);
                    }
                }
                public static float floatValue
                {
                    get
                    {
                        // Raw value, unclamped and without triggering Init.
                        return _value;
                    }
                }


                /// <summary>
                /// 86400 / 100 = 864, so one point drains every 864 seconds of wall-clock time,
                /// which is 100 points a day.
                /// </summary>
                const double oneRepConsumeDurationInSeconds = secondsInDay / dailyConsume;

                static DateTime _lastConsumed;
                static bool inicializedLastConsumed = false;
                /// <summary>
                /// The last drain time is read from prefs once; when the key is absent it defaults
                /// to now, so a first run drains nothing. The setter writes every change straight
                /// back.
                /// </summary>
                static DateTime lastConsumed { get {
                        if (!inicializedLastConsumed)
                        {
                            _lastConsumed = AiUtilities.Preffs.GetTime("LREP", DateTime.Now);
                            inicializedLastConsumed = true;
                        }
                        return _lastConsumed;
                    }
                    set {
                        _lastConsumed = value;
                        AiUtilities.Preffs.SetTime("LREP", value);
                    }
                }
                static float _value;
                public static Action OnChange = null;


                static float repDelta
                {
                    // Points to drain since the last drain, e.g. 1728 elapsed seconds / 864 = 2.
                    get { return (float)(DateTime.Now.Subtract(lastConsumed).TotalSeconds / oneRepConsumeDurationInSeconds); }
                }
                /// <summary>
                /// Subtracts the elapsed drain, floors at zero, saves, then moves the clock to now.
                /// The clock must move after the subtraction; moved first, the delta would read as
                /// zero.
                /// </summary>
                static void Consume()
                {
                    _value = Mathf.Max(0, _value - repDelta);
                    // While Init is still running, inicialized is false, so the drain applied on
                    // load raises no event.
                    if (inicialized && OnChange != null)
                    {
                        OnChange();
                    }
                    SaveValue();
                    lastConsumed = DateTime.Now;
                }

                static void SaveValue()
                {
                    PlayerPrefs.SetFloat("DREP", _value);
                }

                /// <summary>
                /// Update calls Consume after about 0.864 s of unscaled time; since Consume
                /// measures real elapsed time, this only sets how often the value refreshes, about
                /// a thousandth of a point each time (0.864 / 864).
                /// </summary>
                const double checkSpan = 0.864d;
                static float timeFromLastCheck;
                public static void Update()
                {
                    // Nothing drains until Reputation.Init has run.
                    if (!inicialized)
                        return;

                    timeFromLastCheck += Time.unscaledDeltaTime;
                    if (timeFromLastCheck > checkSpan)
                    {
                        Consume();
                        timeFromLastCheck = 0;
                    }
                }

                static void ReadValueFromPreffs()
                {
                    // A missing key starts the player at 10.
                    _value = PlayerPrefs.GetFloat("DREP", 10.0f);
                }

                /// <summary>
                /// Loads the stored value, then Consume takes off everything that drained while the
                /// game was closed.
                /// </summary>
                public static void Inicialize()
                {
                    ReadValueFromPreffs();
                    Consume();
                }
                public static void Increase(int value)
                {
                    if (!inicialized)
                    {
                        Init();
                    }
                    _value += value;
                    SaveValue();
                    if (inicialized && OnChange != null)
                    {
                        OnChange();
                    }
                }
                /// <summary>
                /// No floor is applied here; a negative result shows as 0 through value and
                /// floorValue and is raised to 0 by the next Consume.
                /// </summary>
                public static void Decrease(int value)
                {
                    if (!inicialized)
                    {
                        Init();
                    }
                    _value -= value;
                    SaveValue();
                    if (inicialized && OnChange != null)
                    {
                        OnChange();
                    }
                }
            }

            public static class FromItems
            {
                /// <summary>
                /// Free items give 0. Otherwise the price is halved for a CustomizableCar,
                /// multiplied by 1.5 for a BodyKit, divided by 500 and truncated. Results above 10
                /// round down to a multiple of ten, are capped at 50 and floored at 1. A body kit
                /// at 4000 gives 6000, then 12, then 10. A car at 3000 gives 3. An item at 200
                /// gives 0, which is raised to 1.
                /// </summary>
                public static int ReadReputationFromItem(IPrice item)
                {
                    double thisValue = item.Price.value;
                    int resultingReputation = 0;
                    if (item.isFreeItem)
                        return 0;
                    if (item is Items.CustomizableCar)
                        thisValue /= 2;
                    else
                        if (item is Items.BodyKit)
                        thisValue *= 1.5f;
                    thisValue /= 500.0f;
                    resultingReputation = (int)thisValue;
                    if (resultingReputation > 10)
                        resultingReputation -= resultingReputation % 10;
                    if (resultingReputation > 50)
                        resultingReputation = 50;

                    return resultingReputation < 1 ? 1 : resultingReputation;
                }

                public static Action OnChange;

                /// <summary>
                /// Goes through the private setter, so the new total is saved and OnChange fires.
                /// </summary>
                public static void Add(IReputation item)
                {
                    value += item.reputation;
                }

                /// <summary>
                /// -1 means not loaded yet; the value getter loads on first read.
                /// </summary>
                static int _value = -1;
                public static void Inicialize()
                {
                    _value = PlayerPrefs.GetInt("rep_from_items", 0);
                }
                public static int value {
                    get {
                        if (_value == -1)
                            Inicialize();
                        return _value;
                    }
                    // Each assignment persists and notifies, with no check for initialization.
                    private set {
                        _value = value;
                        PlayerPrefs.SetInt("rep_from_items", _value);
                        if (OnChange != null)
                            OnChange();
                    }
                }
            }

            public static class FromLevels
            {
                public static Action OnChange = null;

                static int _reputationFromLevels = 0;
                /// <summary>
                /// Replaces the stored total with a fresh sum over every season from
                /// GetPureSeasons(false). Because the call from Init happens before inicialized is
                /// set, it raises no OnChange.
                /// </summary>
                public static void ForceRecalculate()
                {
                    var value = 0;
                    LevelsManager.instance.Load();
                    var seasons = LevelsManager.instance.zoneSeasonManager.GetPureSeasons(false);
                    foreach (var season in seasons)
                        value += FromSeason(season);

                    _reputationFromLevels = value;

                    if (inicialized && OnChange != null)
                    {
                        OnChange();
                    }
                }

                /// <summary>
                /// Kept only in memory; it is rebuilt by ForceRecalculate rather than read from
                /// prefs.
                /// </summary>
                public static int value
                {
                    get
                    {
                        if(!inicialized)
                        {
                            Init();
                        }
                        return _reputationFromLevels;
                    }
                }
            }

            static bool _inicialized = false;
            public static bool inicialized { get { return _inicialized; }
                private set {
                    _inicialized = value;
                }
            }

            public static void Init()
            {
                // Outside play mode Init does nothing, so editor reads see unloaded values.
                if (inicialized || Application.isPlaying == false)
                    return;

                Action updated = () =>
                {
                    if (OnChangeOverall != null)
                        OnChangeOverall();
                };
                
                // The parts load before the handlers are attached, so the loads do not reach
                // OnChangeOverall; a single OnChangeOverall follows once inicialized is true.
                FromLevels.ForceRecalculate();
                DailyReputation.Inicialize();
                FromItems.Inicialize();

                DailyReputation.OnChange += updated;
                FromItems.OnChange += updated;
                FromLevels.OnChange += updated;

                // This subscription is what makes the daily drain run each tick.
                TimeController.OnUpdate += DailyReputation.Update;
                inicialized = true;
                if (OnChangeOverall != null)
                    OnChangeOverall();
            }


            public static void UpdateOnFinishedGameplay(LevelStatistic statistics)
            {
                // The levels are re-summed only when the finished run earned level reputation;
                // daily reputation earned in the run is added through Increase.
                if (statistics.LastRep > 0)
                {
                    FromLevels.ForceRecalculate();
                }
                if (statistics.LastDailyRep > 0)
                {
                    DailyReputation.Increase(statistics.LastDailyRep);
                }
            }
            public static Action OnChangeOverall = null;

            public static int overallValue {
                get {
                    if (!inicialized) {
                        Init();
                    }
                    // Sum of the three integer parts, e.g. 120 levels + 7 daily + 30 items = 157.
                    return FromLevels.value + DailyReputation.value + FromItems.value;
                }
            }

            public static int FromSeason(Season season)
            {
                
                int value = 0;

                // Такое необходимо, потому что в сцене есть уровни с завышенной или завышенной репутацией,
                // Хотя вообще такого быть не должно.
                LevelsManager.instance.Load();
                foreach (Level level in season.pureLevels)
                {
                    value += level.repputationCollected;
                }
                return value;
            }


            /// <summary>
            /// Index 2 is the third star's reputation, the most a level can give. skipLoading lets
            /// a caller that has already loaded the levels avoid reloading them for each season.
            /// </summary>
            public static int FromSeasonMax(Season season, bool skipLoading = false)
            {
                int value = 0;

                // Такое необходимо, потому что в сцене есть уровни с завышенной или завышенной репутацией,
                // Хотя вообще такого быть не должно.
                if (!skipLoading)
                    LevelsManager.instance.Load();

                foreach (Level level in season.pureLevels)
                {
                    value += level.starsInfo.reputations[2];
                }
                return value;
            }

            
        }
    }
}
