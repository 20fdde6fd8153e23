using UnityEngine;

/// <summary>
/// Builds the tower's layers down from this transform and follows the ball down it. Each layer the
/// ball drops below breaks and scores, more for each pass in a row, and reaching the last one, the
/// final platform, wins the level.
/// </summary>
public class TestBuilder : MonoBehaviour
{
    public GameObject LayerPrefab;
    public GameObject FinalLayerPrefab;
    public float LayerSpacing = 3f;
    [Header("#---Score---#")]
    public int ScoreGetPoints = 1;
    [HideInInspector]
    public int PlayerPasedWithoutTouch;
    [Header("#---Pass Sound---#")]
    public AudioClip PassSound;
    public float PitchStep = .1f;

    int StartScoreGetPoints;
    float StartPitch;
    GameObject[] Layers;
    ControladorGeral ControladorG;
    Transform Player;
    AudioSource AudioS;

    void Start()
    {
        ControladorG = GameObject.FindGameObjectWithTag("ControladorGeral").GetComponent<ControladorGeral>();
        Player = GameObject.FindGameObjectWithTag("Player").transform;
        AudioS = GetComponent<AudioSource>();
        StartPitch = AudioS.pitch;
        StartScoreGetPoints = ScoreGetPoints;

        // Layer 0 sits at this transform and each next one LayerSpacing lower. The last is the
        // final platform.
        Layers = new GameObject[ControladorG.NumberOfLayers];
        for (int i = 0; i < Layers.Length; i++)
        {
            GameObject Prefab = i == Layers.Length - 1 ? FinalLayerPrefab : LayerPrefab;
            Layers[i] = Instantiate(Prefab, transform.position - new Vector3(0, i * LayerSpacing, 0), transform.rotation);
            Layers[i].transform.parent = transform;
        }
    }

    void Update()
    {
        if (!ControladorG.PlayerIsAlive || ControladorG.HasWon)
            return;

        int Current = ControladorG.PlayerCurrentLayer;
        if (Current == Layers.Length - 1)
        {
            ControladorG.CallWinScreen();
        }
        else if (Player.position.y < Layers[Current].transform.position.y)
        {
            // The ball dropped through the next layer's gap.
            Layers[Current].GetComponent<DestroyChildrens>().DestroyC();
            ControladorG.PlayerCurrentLayer++;
            ControladorG.AddScorePoints(ScoreGetPoints);
            ScoreGetPoints++;
            PlayerPasedWithoutTouch++;
            AddPitch(false);
        }
    }

    /// <summary>
    /// A touch puts the pitch back to its start; a pass plays the pass sound one step higher.
    /// </summary>
    public void AddPitch(bool Touched)
    {
        if (Touched)
        {
            AudioS.pitch = StartPitch;
        }
        else
        {
            AudioS.pitch += PitchStep;
            AudioS.PlayOneShot(PassSound);
        }
    }

    public void ResetScoreGetPoints()
    {
        PlayerPasedWithoutTouch = 0;
        ScoreGetPoints = StartScoreGetPoints;
    }
}
