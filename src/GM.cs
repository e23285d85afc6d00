/*
 * Holds the match settings and references that the players read: coyote time, repel impulse, spawn
 * points, stamina bars and shakedown prompts. It also counts rounds and keeps the round label
 * current until the configured count is passed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class GM : MonoBehaviour
{
    public int numOfRounds;
    public int currentRound = 1;

    public TextMeshProUGUI roundCount;

    public float coyoteEffect = 0.15f;
    [Space(20)] public PlayerScript player1;
    public PlayerScript player2;

    [Space(20)] public float impulseForce;

    [Space(20)] public Transform P1_Spawn;
    public Transform P2_Spawn;

    [Space(20)] public Slider P1_Health;
    public Slider P2_Health;

    [Space(20)] public Animator P1_Shakedown;
    public Animator P2_Shakedown;

    void Start()
    {
        Setup();
    }

    public void Setup()
    {
        currentRound = 1;
        roundCount.text = "Ronda " + currentRound + " de " + numOfRounds;
    }

    public void NextRound()
    {
        currentRound++;
        // Past the last round the label stays on the final round and neither player can move. For
        // example, with 3 rounds, the call that makes currentRound 4 stops play.
        if (currentRound > numOfRounds)
        {
            player1.canMove    = false;
            player2.canMove    = false;
        }
        else
        {
            roundCount.text = "Ronda " + currentRound + " de " + numOfRounds;
        }
    }
}
