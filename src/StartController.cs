using UnityEngine.SceneManagement;
using UnityEngine;

/// <summary>
/// Start screen; its only action loads the game scene.
/// </summary>
public class StartController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void PlayOnClick()
    {
        Common.ClickSound();
        SceneManager.LoadScene("GameScene");
    }
}
