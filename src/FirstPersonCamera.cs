/*
 * Turns the camera from one-finger drags and the A, D, W and S keys, applying yaw about the world
 * up axis and pitch about the camera's own right axis. Input is ignored while a touch is over UI
 * or canRotate is false. detectKeyboard runs after detectTouch each frame and ends with
 * limitRotate, so the angle limits also cover that frame's touch rotation.
 */
using UnityEngine;

/* 
    沿着本体轴向旋转
 */
public class FirstPersonCamera : MonoBehaviour {

    [System.Serializable]
    public class RotateSelf
    {
        public bool canRotate;
        public bool limitX;
        public bool limitY;
        public float yMin;
        public float yMax;
        public float xMin;
        public float xMax;
        /// <summary>
        /// Degrees per pixel of drag before sensitivity: at sensitivity 3, a 100-pixel drag turns
        /// 0.04 * 3 * 100 = 12 degrees.
        /// </summary>
        public const float rotateRate = 0.04f;
        public float sensitivity = 3f;    
    }

    public RotateSelf rotate;
    private Vector2 lastTouchPosition;

    // Use this for initialization
    void Start () {
        // The inspector value is only a default; Start replaces it with the stored setting.
        rotate.sensitivity = Setting.getSensitivity();
    }
    
    // Update is called once per frame
    void Update () {
        if (canRecvTouch() && rotate.canRotate) {
            detectTouch ();
            detectKeyboard ();
        }
    }

    protected virtual bool canRecvTouch()
    {
        if (Utils.isTouchOnUI ())
            return false;
        return true;
    }

    private void detectTouch()
    {
        if (Input.touchCount == 1) {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Moved) {
                // lastTouchPosition is set on Began, so each Moved frame turns by the drag since
                // the previous frame. The vertical delta is negated so dragging up pitches the
                // view up.
                if (touch.deltaTime > 0) {
                    Vector2 touchOffset = touch.position - lastTouchPosition;
                    float offsetValue = touchOffset.x * RotateSelf.rotateRate * rotate.sensitivity;
                    transform.Rotate(0,offsetValue, 0, Space.World);
                    offsetValue = -touchOffset.y * RotateSelf.rotateRate * rotate.sensitivity;
                    transform.Rotate(offsetValue,0, 0, Space.Self);
                    lastTouchPosition = touch.position;
                }
            }
            else if (touch.phase == TouchPhase.Began) {
                lastTouchPosition = touch.position;
            }
        }
    }

    private void detectKeyboard()
    {
        float offsetHorizontal = 0;
        if (Input.GetKey (KeyCode.A))
            offsetHorizontal = -Time.deltaTime * 6f * rotate.sensitivity;
        else if (Input.GetKey (KeyCode.D))
            offsetHorizontal = Time.deltaTime * 6f * rotate.sensitivity;
        transform.Rotate(0,offsetHorizontal, 0, Space.World);
        float offsetVertical = 0;
        if (Input.GetKey (KeyCode.W))
            offsetVertical = -Time.deltaTime * 6f * rotate.sensitivity;
        else if (Input.GetKey (KeyCode.S))
            offsetVertical = Time.deltaTime * 6f * rotate.sensitivity;
        transform.Rotate(offsetVertical,0, 0, Space.Self);
        limitRotate ();
    }

    /** 将旋转角度限制在一定范围内
    */
    private void limitRotate()
    {
        if (rotate.limitX || rotate.limitY)
        {
            Vector3 eulerAngle = transform.eulerAngles;
            // eulerAngles come back in 0 to 360; mapping values above 180 to negatives lets limits
            // be signed ranges like -30 to 30 instead of wrapping through 360.
            if (eulerAngle.y > 180)
                eulerAngle.y = eulerAngle.y - 360;
            if (eulerAngle.x > 180)
                eulerAngle.x = eulerAngle.x - 360;
            if (rotate.limitX)
                eulerAngle.x = Mathf.Clamp(eulerAngle.x, rotate.xMin, rotate.xMax);
            if (rotate.limitY)
                eulerAngle.y = Mathf.Clamp(eulerAngle.y, rotate.yMin, rotate.yMax);
            transform.eulerAngles = eulerAngle;
        }
    }
}
