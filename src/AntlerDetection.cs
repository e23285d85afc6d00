/*
 * Turns contacts on the antler trigger into combat actions for the owning player. Touching another
 * body starts a bite, and touching a head trigger starts a repel, or only halts a dash that is
 * already running.
 */
using UnityEngine;

public class AntlerDetection : MonoBehaviour
{
    public PlayerScript _player;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        #region Biting Detection
        // A bite cannot start while this player is repelling, already biting or being bitten.
        if (collision.gameObject.tag == "Body" && !_player.repelling && !_player.biting && !_player.bitten)
        {
            _player.Biting();
        }
        #endregion
        #region Repel Detection
        if (collision.gameObject.tag == "Head" && collision.isTrigger && !_player.repelling && !isBehind() && !_player.bitten)
        {
            if (!_player.dashing)
            {
                _player.StartCoroutine(_player.Repel());
            }
            else
            {
                _player.rb.velocity = Vector2.zero;
            }
        }
        #endregion
    }

    private bool isBehind()
    {
        return false;
    }
}
