namespace GamePlay
{
    using UnityEngine;

    /// <summary>
    /// Общий интерфейс для требования.
    /// </summary>
    public abstract class Requirement {

        public abstract bool affordable { get; }

    }

    [System.Serializable]
    public class CashRequirement : Requirement
    {
        public CashRequirement(int needed = 0)
        {
            this.needed = needed;
        }

        [SerializeField]
        private int needed;
        /// <summary>
        /// The cost never reads below 50, so a needed value of 0 or below costs 50.
        /// </summary>
        public int value { get {
                if (needed < 50)
                    return 50;
                return needed;
            }
            set {
                needed = value;
            }
        }

        /// <summary>
        /// Денег достаточно.
        /// </summary>
        public override bool affordable { get {
                // Cost 120 with 100 cash gives a deficiency of 20, so the check fails.
                return deficiency <= 0;
            }
        }

        /// <summary>
        /// Снимает деньги с игрока, если их достаточно.
        /// </summary>
        /// <returns></returns>
        public bool Spend() {
            if (affordable) {
                // Deducts the clamped cost, so needed = 10 takes 50.
                PlayerResources.cash.value -= value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Количество денег, не хватает до необходимого.
        /// </summary>
        public int deficiency { get {
                return value - PlayerResources.cash.value;
            }
        }
    }
}
