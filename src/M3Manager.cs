/*
 * Tracks puzzle areas for the parent Player: entering a trigger tagged M3 stores that object's
 * TileInteractionManager in player.M3Tile, and leaving clears it, for HandlePuzzleInteraction to
 * use.
 */
using UnityEngine;

public class M3Manager : MonoBehaviour
{
    private Player player;
    private Collider2D Collider2D;
    void Start()
    {
        player = GetComponentInParent<Player>();
        Collider2D = GetComponent<Collider2D>();
    }

    void Update()
    {
        
    }
    
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("M3"))
        {
            player.M3Tile = collision.GetComponent<TileInteractionManager>();
        }
    }
    
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("M3"))
        {
            player.M3Tile = null;
        }
    }
}
