using System.Linq;
using UnityEngine;

namespace Assets.Platform.StoreComponent.Scripts
{
    public class StoreHolder : MonoBehaviour
    {
        /// <summary>
        /// This asset's name is used as the type name of the replacement label component.
        /// </summary>
        [SerializeField]
        private Object moneyCountScript;

        private Store store;

        void Awake()
        {
            store = GetComponentInChildren<Store>(true);

            //remove original money count script
            StoreMoneyCountLabel moneyCountLabel = store.GetComponentInChildren<StoreMoneyCountLabel>(true);
            if (moneyCountLabel != null && moneyCountScript != null)
            {
                GameObject storeMoneyCountLabel = moneyCountLabel.gameObject;
                Debug.Log("Destroy old StoreMoneyCountLabel in " + storeMoneyCountLabel.name + " and add new one " + moneyCountScript.name);
                Destroy(moneyCountLabel);

                // The asset's name is the class name without its namespace, so the class is
                // looked up by that name among the loaded scripts.
                System.Type type = System.AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.Name == moneyCountScript.name && t.IsSubclassOf(typeof(MonoBehaviour)));
                storeMoneyCountLabel.AddComponent(type);
            }
        }

        void Start()
        {

        }
    }
}
