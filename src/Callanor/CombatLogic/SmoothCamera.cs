/*
 * Only the head point is worked on in each Update, which blends from the start pose captured when
 * its move began and reads Time.deltaTime, so it is meant to run once per frame. mMoving marks
 * whether that start pose has been captured, and SetTransform clears it together with the queue.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Callanor.CombatLogic
{
    /// <summary>
    /// Moves a camera through queued points, each reached over its Duration from wherever the
    /// camera was when that point's move began.
    /// </summary>
    public class SmoothCamera
    {
        public class Point
        {
            public Vector3 Pos;
            public Vector3 Euler;
            public float Duration;
        }

        public Camera mCamera;

        private List<Point> mPoints = new List<Point>();
        private bool mMoving;
        private float mTime;
        private Vector3 mFromPos;
        private Quaternion mFromRot;

        public SmoothCamera(Camera camera)
        {
            mCamera = camera;
        }

        /// <summary>
        /// Places the camera at once and drops the queued points.
        /// </summary>
        public void SetTransform(Vector3 pos, Vector3 euler)
        {
            mPoints.Clear();
            mMoving = false;
            mCamera.transform.position = pos;
            mCamera.transform.eulerAngles = euler;
        }

        public void AddPoint(Point point)
        {
            mPoints.Add(point);
        }

        public void Update()
        {
            if (mPoints.Count == 0)
            {
                return;
            }

            Point point = mPoints[0];
            Transform trans = mCamera.transform;
            if (!mMoving)
            {
                mMoving = true;
                mTime = 0f;
                mFromPos = trans.position;
                mFromRot = trans.rotation;
            }

            mTime += Time.deltaTime;
            // Worked example: a Duration of 2 at 30 frames a second gives t = 0.5 after 30 updates
            // and 1 after 60; a Duration of 0 or less jumps to the point in one update.
            float t = point.Duration > 0f ? Mathf.Clamp01(mTime / point.Duration) : 1f;
            trans.position = Vector3.Lerp(mFromPos, point.Pos, t);
            trans.rotation = Quaternion.Slerp(mFromRot, Quaternion.Euler(point.Euler), t);
            // The point is dropped at t = 1, and the next update captures a fresh start pose for
            // the following point.
            if (t >= 1f)
            {
                mPoints.RemoveAt(0);
                mMoving = false;
            }
        }

        public void Destroy()
        {
            // With the queue empty, Update returns before touching the cleared camera.
            mPoints.Clear();
            mCamera = null;
        }
    }
}
