/*
 * Treats this trigger area as the ground. When a player's body leaves it, the player is marked
 * airborne and gets GM.coyoteEffect seconds to come back before falling, and coming back ends the
 * grace period. When a biting player's head leaves it, the bite is broken and the held opponent is
 * released and falls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapBehaviour : MonoBehaviour
{
    public GM _GM;

    /// <summary>
    /// The players whose grace timer runs, so a second body exit does not start another timer.
    /// </summary>
    HashSet<PlayerScript> _coyotePlayers = new HashSet<PlayerScript>();
    private void OnTriggerExit2D(Collider2D collision)
    {
        // GetComponentInParent resolves the body collider to its player, so the guard and timers
        // are kept per player.
        if (collision.tag == "Body" && !_coyotePlayers.Contains(collision.GetComponentInParent<PlayerScript>()))
        {
            PlayerScript _player = collision.GetComponentInParent<PlayerScript>();
            // Exits while bitten do not start a fall, since the opponent is carrying the bitten
            // player.
            if (_player.bitten)
                return;
            
            _player.isGrounded = false;
            StartCoroutine(CoyoteEffect(_player));
        }

        if (collision.tag == "Head")
        {
            PlayerScript _player = collision.GetComponentInParent<PlayerScript>();
            // Only a head exit by a player who is biting matters here: it throws the held opponent
            // off the map.
            if (!_player.biting)
                return;
            
            Debug.Log((_player.PlayerNum == PlayerScript.playerNum.Player_One ? "P2" : "P1") + " was thrown!");
            _player.biting = false;

            // Clearing bitten also ends the victim's Bitten loop on its next frame, which then
            // restores its physics and starts Repel on both players, while Fell handles the
            // respawn.
            PlayerScript _bittenPlayer = _player.PlayerNum == PlayerScript.playerNum.Player_One ? _GM.player2 : _GM.player1;
            _bittenPlayer.transform.SetParent(null);
            _bittenPlayer.bitten = false;
            _bittenPlayer.StartCoroutine(_bittenPlayer.Fell());
        }
    } 

    private IEnumerator CoyoteEffect(PlayerScript _player)
    {
        _coyotePlayers.Add(_player);
        // Copied per call so each player's grace period counts down separately. For example, 0.15
        // s at 60 fps lasts about 9 frames off the map.
        float coyoteTime = _GM.coyoteEffect;

        while (coyoteTime > 0)
        {
            if (_player.isGrounded)
            {
                _coyotePlayers.Remove(_player);
                yield break;
            }
            else
            {
                // Time.deltaTime is scaled, so the countdown stops while Time.timeScale is 0.
                coyoteTime -= Time.deltaTime;
            }
            
            yield return null;
        }

        // The guard is cleared before Fell starts, so a later exit can start a new timer.
        _coyotePlayers.Remove(_player);
        // Fell is started on the player, so it runs under that player's falling guard and is ended
        // by that player's StopAllCoroutines.
        _player.StartCoroutine(_player.Fell());
    }

    /// <summary>
    /// Re-entering marks the player grounded, which ends its running grace timer and clears its
    /// guard.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Body")
        {
            collision.GetComponentInParent<PlayerScript>().isGrounded = true;
            _coyotePlayers.Remove(collision.GetComponentInParent<PlayerScript>());
        }
    }
}
