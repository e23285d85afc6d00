/*
 * Switches the match between an upgrade screen and the arena. While upgrades are picked, both
 * player objects are frozen, placed under the upgrades panel and scaled up as previews. StartRound
 * hides the panel, shows the map, and returns each player to world space at fixed spots with
 * physics and control restored. EndRound, reached from a fall or the U key, gives each player one
 * upgrade point while rounds remain, or loads the main menu, then shows the upgrade screen again.
 * The round total is read from a slider every frame.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Manager : MonoBehaviour
{

    public GameObject upgradesPanel;
    public GameObject p1;
    public GameObject p2;
    public GameObject map;
    public TextMeshProUGUI comecar_ronda_text;
    public Upgrades upgradesScript;
    /// <summary>
    /// Round total copied from the slider; it stays a float because Slider.value is one, and
    /// EndRound compares against it directly.
    /// </summary>
    float rounds;
    private int nextRound = 1;
    public GameObject slider;
    public void Start()
    {
        p1.GetComponent<PlayerScript>().canMove = false;
        p1.transform.parent = upgradesPanel.transform;
        // Scale 500 makes the world-sized sprite visible inside the UI panel, and FreezeAll stops
        // physics from moving the preview.
        p1.transform.localScale = new Vector3(500, 500, 500);
        p1.transform.localPosition = new Vector3(-600,100,0);
        p1.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;

        p2.GetComponent<PlayerScript>().canMove = false;
        p2.transform.parent = upgradesPanel.transform;
        p2.transform.localScale = new Vector3(500, 500, 500);
        p2.transform.localPosition = new Vector3(600,100,0);
        p2.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
    }

    public void Update(){
        if(Input.GetKeyDown("u"))
        {
            EndRound();
        }

        // The label is written before rounds is refreshed, so it shows the slider value from the
        // previous frame.
        comecar_ronda_text.text = "Começar ronda " + nextRound + "/" + rounds;
        rounds = slider.GetComponent<Slider>().value;
        
    }

    public void EndRound()
    {
        // With rounds = 3, points are given after rounds 1 and 2, and the third end loads the main
        // menu (nextRound 1→2, 2→3, then 3 < 3 fails).
        if(nextRound < rounds){
            upgradesScript.p1_points_available += 1;
            upgradesScript.p2_points_available += 1;
            nextRound++;
        }else{
        SceneManager.LoadScene("Main menu");
        }

        // The code below still runs on the last round, because LoadScene only swaps the scene on
        // the next frame.
        map.SetActive(false);
        upgradesPanel.SetActive(true);

        p1.GetComponent<PlayerScript>().canMove = false;
        p1.GetComponent<Animator>().enabled = false;
        p1.transform.parent = upgradesPanel.transform;
        p1.transform.localScale = new Vector3(500, 500, 500);
        p1.transform.localPosition = new Vector3(-600,100,0);
        p1.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;

        p2.GetComponent<PlayerScript>().canMove = false;
        p2.GetComponent<Animator>().enabled = false;
        p2.transform.parent = upgradesPanel.transform;
        p2.transform.localScale = new Vector3(500, 500, 500);
        p2.transform.localPosition = new Vector3(600,100,0);
        p2.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
    }

    public void StartRound(){
        upgradesPanel.SetActive(false);
        map.SetActive(true);
        
        // Positions are set in world space before the players are detached, and SetParent(null)
        // keeps that world position.
        p1.transform.position = new Vector3(-2.5f,0.15f,0);
        p2.transform.position = new Vector3(3.5f,0.15f,0);
        // The slider is hidden once play starts, so the round total cannot be changed during a
        // match.
        slider.SetActive(false);

        p1.GetComponent<PlayerScript>().canMove = true;
        p1.GetComponent<Animator>().enabled = true;
        p1.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        p1.transform.parent = null;
        p1.transform.localScale = new Vector3(1, 1, 1);

        p2.GetComponent<PlayerScript>().canMove = true;
        p2.GetComponent<Animator>().enabled = true;
        p2.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        p2.transform.parent = null;
        p2.transform.localScale = new Vector3(1, 1, 1);

    }
}
