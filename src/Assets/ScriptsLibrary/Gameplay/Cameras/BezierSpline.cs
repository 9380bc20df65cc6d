/*
 * Samples a cubic Bezier curve in the XY plane from startPt to endPt shaped by two handles,
 * returning pointCount + 1 points, while Z moves linearly from start to end.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BezierSpline {
    public static List<Vector3> MakeSimpleSpline (Vector3 startPt, Vector3 startHandle, Vector3 endPt, Vector3 endHandle, int pointCount)
    {
        float oneOverPointCount = 1.0f / pointCount;

        float x0 = startPt.x;
        float y0 = startPt.y;
        float xC0 = startHandle.x;
        float yC0 = startHandle.y;
        float x1 = endPt.x;
        float y1 = endPt.y;
        float xC1 = endHandle.x;
        float yC1 = endHandle.y;

        List<Vector3> result = new List<Vector3>();

        float t = 0f;
        int i = 0;
        // Counting with i rather than testing t always yields pointCount + 1 samples, even if
        // float error leaves the summed t just off 1; pointCount 4 gives t = 0, 0.25, 0.5, 0.75,
        // 1.
        while(i <= pointCount)
        {
            float oneMinusT = 1 - t;

            float firstWeightOfPoints = oneMinusT * oneMinusT * oneMinusT;
            float secondWeightOfPoints = 3 * t * oneMinusT * oneMinusT;

            float firstWeightOfHandles = 3 * t * t * oneMinusT;
            float secondWeightOfHandles = t * t * t;

            // Weights scale start point, start handle, end handle and end point in that order; at
            // t = 0.5 they are 0.125, 0.375, 0.375, 0.125.
            float x = firstWeightOfPoints * x0 + secondWeightOfPoints * xC0 + firstWeightOfHandles * xC1 + secondWeightOfHandles * x1;
            float y = firstWeightOfPoints * y0 + secondWeightOfPoints * yC0 + firstWeightOfHandles * yC1 + secondWeightOfHandles * y1;

            result.Add(new Vector3(x, y, (endPt.z - startPt.z) / pointCount * i + startPt.z));

            i++;
            t += oneOverPointCount;
        }

        return result;
    }
}
