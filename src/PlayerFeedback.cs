/*
 * On each damage event the player flashes, and 0.1 s later its material is restored; Invoke finds
 * ReturnMat by name, so renaming that method breaks the restore.
 */
using UnityEngine;

public class PlayerFeedback : MonoBehaviour
{
    public SpriteRenderer chargeEffectRenderer;   // 红色蓄力阶段的显示

    private Player player;

    private void Start()
    {
        player = GetComponent<Player>();
        GetComponent<PlayerStats>().OnDamaged.AddListener(OnDamaged);
    }

    // 受伤时闪烁，0.1秒后恢复材质
    private void OnDamaged()
    {
        player.Onflashing();
        Invoke("ReturnMat", 0.1f);
    }

    private void ReturnMat()
    {
        player.ReturnMat();
    }
}
