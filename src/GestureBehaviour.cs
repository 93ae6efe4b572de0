/*
 * Records a pointer stroke as screen points while capture is enabled, then matches it against the
 * game's shared gesture library when the button is released. Update drives the whole flow. It
 * samples the touch or mouse position and appends points inside the limit rectangle. On release it
 * recognizes the stroke, passes the result to OnRecognition and resets through ClearGesture. That
 * reset also turns capture off until SetEnabled(true) is called again.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class GestureBehaviour : MonoBehaviour
{

    /// <summary>
    /// Static, so every instance shares it; ClearGesture sets it false after each release.
    /// </summary>
    public static bool isEnabled;
    /// <summary>
    /// Becomes true once the stroke holds more points than minimumPointsToRecognize, and
    /// ClearGesture resets it.
    /// </summary>
    public static bool isDraw;
    public bool forceCopy;
    public bool useProtractor;
    public Material lineMaterial;
    public ParticleSystem particle;
    private TrailRenderer particleTR;
    public RectTransform gestureLimitRectBounds;

    public string libraryToLoad = "fire_shapes";
    public float distanceBetweenPoints = 10f;
    /// <summary>
    /// The count must exceed this value, so with 5 a stroke needs at least 6 points, or the result
    /// becomes "none".
    /// </summary>
    private int minimumPointsToRecognize = 5;

    public float startWidth = 0.2f;
    public float endWidth = 0.1f;
    public Color startColor = new Color(0, 0.67f, 1f);
    public Color endColor = new Color(0.48f, 0.83f, 1);

    private Vector3 virtualKeyPosition = Vector2.zero;
    private Vector2 point;
    private List<Vector2> points = new List<Vector2>();
    private int vertexCount;
    private GestureLibrary gestureLibrary;
    private Gesture gesture;

    private GestureResult result = new GestureResult();

    /// <summary>
    /// Frame time summed over each RegisterPoint call and passed to the audio start and stop calls;
    /// EndGesture resets it to zero.
    /// </summary>
    private float gestureCostTime = 0f;

    private void Awake()
    {
        particleTR = particle.GetComponent<TrailRenderer>();
    }

    void Start()
    {
        gestureLibrary = GameManager.Instance.gestureLibrary;

        AddEventListener();

    }

    public void SetEnabled(bool enabled)
    {
        // ClearGesture itself sets isEnabled to false, so the assignment has to come after it.
        ClearGesture();
        isEnabled = enabled;
    }

    void Update()
    {
        if (isEnabled)
        {
            if (points.Count > minimumPointsToRecognize)
                isDraw = true;

            if (Utility.IsTouchDevice())
            {
                if (Input.touchCount > 0)
                {
                    virtualKeyPosition = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);
                }
            }
            else
            {
                if (Input.GetMouseButton(0))
                    virtualKeyPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y);
            }
            // Points are added only while the button is held inside the bounds, so leaving the
            // rectangle pauses recording without ending the stroke.
            if (Input.GetMouseButton(0) && RectTransformUtility.RectangleContainsScreenPoint(gestureLimitRectBounds, virtualKeyPosition))
            {
                RegisterPoint();
            }
            if (Input.GetMouseButtonUp(0))
            {

                if (points.Count > minimumPointsToRecognize)
                {
                    gesture = new Gesture(points, string.Empty);
                    gesture.Recognize(gestureLibrary, result, useProtractor);
                }
                else
                {
                    result.SetGestureResult("none", 0f);
                }

                OnRecognition(result);
                // Because this also disables capture, each release ends drawing until
                // SetEnabled(true) is called again.
                ClearGesture();
            }
        }

    }

    void RegisterPoint()
    {
        StartGesture();
        // The stored point has its y negated, while the particle is placed from the unmodified
        // screen position.
        point = new Vector2(virtualKeyPosition.x, -virtualKeyPosition.y);
        // The first point is always kept; with distanceBetweenPoints at 10, a move of 8 pixels
        // from the last kept point is dropped.
        if (points.Count == 0 || points.Count > 0 && Vector2.Distance(point, points[points.Count - 1]) > distanceBetweenPoints)
        {
            points.Add(point);
            particle.transform.position = Utility.WorldCoordinateForGesturePoint(virtualKeyPosition);
        }
    }

    void ClearGesture()
    {
        points.Clear();
        vertexCount = 0;
        EndGesture();
        isEnabled = false;
        isDraw = false;
        particle.Stop();
        particleTR.Clear();
        particle.gameObject.SetActive(false);
    }

    void AddEventListener()
    {
        NotiCenter.AddEventListener(NCEvent.FaithChangeEvent, OnFaithChange, EventLv.Lv10);
    }

    private void OnRecognition(GestureResult res)
    {
        if (!res.isSucceed)
            return;

        bool succeed = UserData.signInfo.ConsumeFaithNum(res.signName);

    }

    private void OnFaithChange(JsonData data)
    {
        if ((int)data["type"] == 1)
        {
            string signName = data["signName"].ToString();

            UserData.signInfo.AddSign(signName);

            // Only the "love" sign also closes the tutorial.
            if (signName == "love")
            {
                UICanvas.Instance.GetUIComponent<UIMain>().uiTutorial.CloseByLoveSign();
            }

        }
    }

    void StartGesture()
    {
        // Time accumulates on every call, including calls whose point is rejected.
        gestureCostTime += Time.deltaTime;
        AudioManager.Instance.PlayStartGesture(gestureCostTime);

        // The particle effect is switched on and played only for the first point of a stroke.
        if (points.Count == 0)
        {
            particle.gameObject.SetActive(isEnabled);
            particle.Play();
        }
    }

    void EndGesture()
    {
        AudioManager.Instance.StopGesture(gestureCostTime);
        gestureCostTime = 0.0f;
    }
}
