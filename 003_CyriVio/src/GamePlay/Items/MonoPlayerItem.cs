/*
 * Base behaviour for items the player can own, buy and sell. Ownership and a once-only reputation
 * flag are stored through LoadSaveController under lastPathUsed + "." + name, and customization
 * controllers under the item are saved and loaded at that same path. In edit mode, Update
 * refreshes the controller and container lists from the hierarchy. Reading possession before it
 * has been set triggers a Load, unless skipLoadSave is set. Get, Buy and Sell change ownership,
 * award reputation on the first gain and save both the item and its creator controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GamePlay.Customization.Controllers;
using I2.Loc;

namespace GamePlay.Items
{
    [ExecuteInEditMode]
    [HierarchyWindowExtension.Icon("Assets/Editor Extensions/Hierarchy Window Extensions/Icons/item.psd", typeof(MonoPlayerItem), 0)]
    public class MonoPlayerItem : MonoBehaviour, ILoadSavePath, ILoadSaveRandom, IPlayerItem, IPossesion, IPrice, IReputation
    {
        /// <summary>
        /// When set, Save and Load do nothing and possession falls back to freeItem.
        /// </summary>
        public bool skipLoadSave;
        public bool drawExtraObjectInfo;
        [NonSerialized]
        public bool consumedReputation;

        public List<CustomizationController> customizationControllers;
        public List<CCC_MonoPlayerItem> controlContainers;
        public List<GamePlay.Customization.Controllers.CCC_CustomizableCar> carsContainers;
        public List<CCC_Paint> paintContainers;
        public CustomizationController creator;

        /// <summary>
        /// Set by Save(path) and Load(path), reused by the parameterless overloads, and the prefix
        /// of fullPath.
        /// </summary>
        [NonSerialized]
        public string lastPathUsed;
        /// <summary>
        /// Invoked at the end of Load(path), after possession is settled.
        /// </summary>
        public Action OnLoad;

        LoadState _loadState;

        [SerializeField]
        bool freeItem;

        [NonSerialized]
        public bool _possession;
        /// <summary>
        /// False until possession is assigned; the first read before that triggers Load.
        /// </summary>
        bool _possessionInit;

        [SerializeField]
        CashRequirement price = new CashRequirement(0);

        public virtual int orderInMenu
        {
            get
            {
                return 0;
            }
        }

        public int reputation
        {
            get { return PlayerResources.Reputation.FromItems.ReadReputationFromItem(this); }

            // The setter discards its value; reputation is always read from PlayerResources.
            set { }
        }

        public CashRequirement Price
        {
            get
            {
                return price;
            }
            set
            {
                price = value;
            }
        }

        protected string fullPath
        {
            get
            {
                // E.g. lastPathUsed "garage" and name "Rim" give "garage.Rim"; a null path gives
                // ".Rim".
                return lastPathUsed + "." + name;
            }
        }

        protected virtual void Update()
        {
            // Edit mode only: the lists are rebuilt from the children every frame, while in play
            // mode they keep their serialized contents.
            if (!Application.isPlaying)
            {
                //                           find all by hierarchy
                customizationControllers = HierarchyUtilities.FindFirstChildrens<CustomizationController>(gameObject.transform);
                controlContainers = HierarchyUtilities.FindFirstChildrens<CCC_MonoPlayerItem>(gameObject.transform);
                paintContainers = HierarchyUtilities.FindFirstChildrens<CCC_Paint>(gameObject.transform);
                carsContainers = HierarchyUtilities.FindFirstChildrens<GamePlay.Customization.Controllers.CCC_CustomizableCar>(gameObject.transform);
            }
        }

        public void SetupCreator(int instanceId)
        {
            //set controllers for upgrading until the new instanceId will create new controllers
            foreach (var item in controlContainers)
            {
                // Null entries in the container lists are skipped.
                if (item != null)
                {
                    item.creator = creator;
                    item.instanceId = instanceId;
                }
            }

            foreach (var item in paintContainers)
            {
                if (item != null)
                {
                    item.creator = creator;
                    item.instanceId = instanceId;
                }
            }

            foreach (var item in carsContainers)
            {
                if (item != null)
                {
                    item.creator = creator;
                    item.instanceId = instanceId;
                }
            }
        }

        public LoadState loadState
        {
            get { return _loadState; }
            set { _loadState = value; }
        }

        public virtual void Save()
        {
            if (skipLoadSave)
            {
                return;
            }
            else
            {
                Save(lastPathUsed);
            }
        }

        public virtual void Load()
        {
            if (skipLoadSave)
            {
                return;
            }
            else
            {
                Load(lastPathUsed);
            }
        }

        public virtual void Save(string path)
        {
            if (skipLoadSave)
            {
                return;
            }
            lastPathUsed = path;

            // Ownership and the reputation flag are written even when the item is not owned;
            // controllers are saved only for owned items.
            LoadSaveController.SetPossesion(fullPath, possession);
            LoadSaveController.SetBool(fullPath + "_rep", consumedReputation);

            if (!possession)
                return;

            foreach (var item in customizationControllers)
            {
                item.Save(fullPath);
            }
        }

        public virtual void Load(string path)
        {
            if (skipLoadSave)
            {
                return;
            }
            lastPathUsed = path;
            loadState = LoadState.LOADING;

            // Controllers load before possession is read back.
            foreach (var item in customizationControllers)
            {
                item.Load(fullPath);
            }

            // freeItem is the default when nothing is stored under this path.
            possession = LoadSaveController.GetPossesion(fullPath, freeItem);

            consumedReputation = LoadSaveController.GetBool(fullPath + "_rep", false);
            // The first load that finds a non-free item owned awards its reputation and records
            // that at once.
            if (possession && !consumedReputation && !freeItem)
            {
                consumedReputation = true;
                LoadSaveController.SetBool(fullPath + "_rep", consumedReputation);
                Debug.Log("REP " + fullPath);
                PlayerResources.Reputation.FromItems.Add(this);
            }

            // Free items always count as owned.
            possession = possession || freeItem;

            loadState = LoadState.LOADED;

            if (OnLoad != null)
                OnLoad();
        }

        public virtual void LoadRandom()
        {
            // Randomizes the containers only; possession and saved data are left untouched.
            loadState = LoadState.LOADING;

            foreach (var item in controlContainers)
            {
                item.LoadRandom();
            }

            foreach (var item in paintContainers)
            {
                item.LoadRandom();
            }

            foreach (var item in carsContainers)
            {
                item.LoadRandom();
            }

            loadState = LoadState.LOADED;
        }

        public bool isFreeItem
        {
            set
            {
                freeItem = value;
            }

            get
            {
                return freeItem;
            }
        }

        public bool possession
        {
            get
            {
                // Load assigns possession through the setter, which marks it initialized.
                if (!_possessionInit)
                {
                    if (skipLoadSave)
                        return freeItem;
                    else
                        Load();
                }

                return _possession || freeItem;
            }
            set
            {
                _possession = value;
                _possessionInit = true;
            }
        }

        public void Get()
        {
            // Assigning through the setter also marks possession initialized, so no Load is
            // triggered afterwards.
            possession = true;
            if (!consumedReputation && !freeItem)
            {
                consumedReputation = true;
                LoadSaveController.SetBool(fullPath + "_rep", consumedReputation);
                Debug.Log("REP " + fullPath);
                PlayerResources.Reputation.FromItems.Add(this);
            }
            Save();
            if (creator == null)
            {
                // With no creator, the parent's CustomizationController is used for this one save
                // and then cleared again.
                creator = transform.parent.GetComponent<CustomizationController>();
                creator.Save(null);
                creator = null;
            }
            else
            {
                creator.Save(null);
            }
        }

        public void Sell()
        {
            possession = false;
            Save();
        }

        public bool Buy()
        {
            // Cash is deducted only for an affordable item not yet owned; the return value is true
            // whenever the item is owned, including before this call.
            if (!possession && price.affordable)
            {
                PlayerResources.cash.value -= price.value;
                Get();
            }

            return possession;
        }
    }
}
