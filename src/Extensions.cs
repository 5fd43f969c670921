/*
 * Extension and helper methods for screen rectangles, random clip playback, rotating a point about
 * a pivot and signed angles.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public static class Extensions
{
    public static Rect ToScreenSpace(this Bounds bounds, Camera camera)
    {
        Vector3 topLeft = camera.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y, 0));
        Vector3 bottomRight = camera.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y, 0));
        // Flips y so the top edge is at 0, and forces z to 0: with Screen.height 600 and corners
        // on screen at (100,400) and (300,250), the result is Rect(100, 200, 200, 150).
        return new Rect(
            topLeft.x,
            Screen.height - topLeft.y,
            bottomRight.x - topLeft.x,
            topLeft.y - bottomRight.y);
    }

    public static void PlayRandom(this AudioSource audio, List<AudioClip> clips)
    {
        // The int overload of Range excludes its max, so any index from 0 to Count-1 can be
        // picked; an empty list fails on the index.
        AudioClip clip = clips[UnityEngine.Random.Range(0, clips.Count)];
        audio.clip = clip;
        audio.Play();
    }

    public static Vector3 rotateAroundPoint(this Vector3 point, Vector3 pivot, Quaternion rotation)
    {
        Vector3 dir = point - pivot;
        dir = rotation * dir;
        return pivot + dir;
    }

    // Returns the angle in the range 0-360 instead of just 0-180
    public static float FullAngle(Vector3 from, Vector3 to)
    {
        float angle = Vector2.Angle(from, to);
        // Vector2.Angle drops z. A positive cross z means "to" lies counterclockwise of "from", so
        // (1,0,0) to (0,1,0) gives 90, then 270.
        if (Vector3.Cross(from, to).z > 0)
        {
            angle = 360f - angle;
        }

        return angle;
    }
}
