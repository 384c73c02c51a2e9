/*
 * A pickup that hands its KeyData to PlayerProcessManager.CollectKey when the player touches it
 * and then destroys itself; without KeyData it only logs an error.
 */
using UnityEngine;

public class KeyItem : MonoBehaviour
{
    [Tooltip("将对应的钥匙数据资产(KeyData)拖到这里")]
    [SerializeField] private KeyData keyData;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (keyData == null)
            {
                Debug.LogError("这个钥匙物品没有设置KeyData！", this);
                return;
            }

            // 直接调用单例的方法，将钥匙数据传递过去
            PlayerProcessManager.Instance.CollectKey(keyData);

            Destroy(gameObject);
        }
    }
}
