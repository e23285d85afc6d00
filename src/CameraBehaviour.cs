/*
 * Frames both fighters after movement each frame. It smoothly tracks the midpoint between the
 * players, or only the free player while the other is bitten. It also eases the orthographic size
 * toward a zoom set by how far apart the players are horizontally.
 */
using UnityEngine;

public class CameraBehaviour : MonoBehaviour
{
    public GM _GM;

    public float smoothTime = 0.5f;
    [Space(20)] public Vector2 velocity;

    public float zoomLimiter = 50f;
    public float minZoom;
    public float maxZoom;

    public Camera _camera;

    void LateUpdate()
    {
        #region Follow Player Position
        Vector2 center = Vector2.zero;

        if (!_GM.player1.bitten && !_GM.player2.bitten)
        {
            center = (_GM.player1.transform.position + _GM.player2.transform.position)/2f;
        }
        else if (_GM.player1.bitten)
        {
            center = _GM.player2.transform.position;
        }
        else
        {
            center = _GM.player1.transform.position;
        }

        transform.position = Vector2.SmoothDamp(transform.position, center, ref velocity, smoothTime);
        // SmoothDamp works on Vector2, so z is set back to -10 to keep the camera in front of the
        // 2D scene.
        transform.position = new Vector3(transform.position.x, transform.position.y, -10f);
        #endregion

        #region Follow Zoom
        float _distance = Mathf.Abs(_GM.player1.transform.position.x - _GM.player2.transform.position.x);
        // Mathf.Lerp clamps t to 0..1, so at zoomLimiter units apart or more the target is
        // maxZoom. For example, 25 units with the default 50 gives the midpoint between minZoom
        // and maxZoom.
        float _newZoom = Mathf.Lerp(minZoom, maxZoom, _distance / zoomLimiter);

        if (_GM.player1.bitten == false && _GM.player2.bitten == false)
            _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, _newZoom, Time.deltaTime);
        else
        {
            // While either player is bitten, the camera eases out to maxZoom whatever the spread.
            _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, maxZoom, Time.deltaTime);
        }
        #endregion
    }

}
