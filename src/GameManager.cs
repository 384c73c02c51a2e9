/*
 * Keeps one instance alive across scene loads. It remembers the last activated save point by its
 * ID, and after each load it registers the scene's player with PlayerProcessManager and moves that
 * player to the save point.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }
    private string lastSavePointID; // 最后激活的存档点ID

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public void SetLastActiveSavePoint(SavePoint point)
    {
        lastSavePointID = point.savePointID;
        PlayerProcessManager.Instance.player.SetRespawnPoint(point.respawnPoint);
    }

    // 场景加载后：登记新玩家，并把玩家放到最后的存档点
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Takes the first Player found, so a scene without a Player throws here.
        Player player = FindObjectsOfType<Player>()[0];
        PlayerProcessManager.Instance.player = player;

        if (lastSavePointID == null) return;
        // The loop does not stop at a match, so if several save points share the ID, the last one
        // found sets the position.
        foreach (SavePoint point in FindObjectsOfType<SavePoint>())
        {
            if (point.savePointID == lastSavePointID)
            {
                player.SetRespawnPoint(point.respawnPoint);
                player.transform.position = point.respawnPoint.position;
            }
        }
    }
}
