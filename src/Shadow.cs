/*
 * Each frame, eases the object's local position toward the device tilt scaled by 0.9.
 */
using UnityEngine;

public class Shadow : Listener {

    private Vector2 goPosition;

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    void Move(Transform go, float offset)
    {
        // The two axis swaps cancel: local x eases toward 0.9 × acceleration.x, local y toward 0.9
        // × acceleration.y, and z is set to 0.
        go.transform.localPosition = new Vector3(Mathf.Lerp(go.localPosition.x, offset * goPosition.y, Time.deltaTime), Mathf.Lerp(go.localPosition.y, offset * goPosition.x, Time.deltaTime), 0);
    }

	void Update () {
        goPosition.x = Input.acceleration.y;
        goPosition.y = Input.acceleration.x;

        Move(transform, 0.9f);

    }
}
