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

                // Type.GetType resolves the bare name, so the class must share the asset's name
                // and be findable from this assembly.
                System.Type type = System.Type.GetType(moneyCountScript.name);
                storeMoneyCountLabel.AddComponent(type);
            }
        }

        void Start()
        {

        }
    }
}
