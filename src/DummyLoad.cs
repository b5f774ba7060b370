using UnityEngine;
using UnityEngine.SceneManagement;

public class DummyLoad : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    public void LoadItSelf()
    {
        // Reloads the active scene by name, which rebuilds all of its objects from scratch.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
