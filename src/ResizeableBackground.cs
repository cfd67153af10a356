/*
 * Stretches the object's horizontal scale to match the screen's aspect ratio, keeping its vertical
 * scale fixed. Start reads the scale on the vertical axis and multiplies it by the width-to-height
 * ratio of the dimensions from AyUtil. It then writes the result to the chosen horizontal axis.
 * Both axes can be set per instance, because the mesh's axes need not line up with X and Y.
 */
using UnityEngine;

public class ResizeableBackground : MonoBehaviour {

    public enum Axis
    {
        X,
        Y,
        Z,
    }
    /// <summary>
    /// Defaults to X, the first enum member; if it equals verticalAxis, the computed value
    /// overwrites the one that was read.
    /// </summary>
    public Axis horizontalAxis;
    public Axis verticalAxis = Axis.Y;
    public int screenFixedHeight = 10;

    void Start()
    {
        Vector2 dimension = AyUtil.BuildPercentageScreenDimension();
        Transform trans = transform;
        //construct percentages based on height
        float verticalScale = GetLocalScale(trans, verticalAxis);
        // With a 16:9 ratio and a vertical scale of 9, the horizontal scale becomes 16.
        float horizontalScale = dimension.x * verticalScale / dimension.y;

        SetLocalScale(trans, horizontalAxis, horizontalScale);
    }

    void SetLocalScale(Transform trans, Axis theAxis, float val)
    {
        Vector3 scale = trans.localScale;
        switch (theAxis)
        {
            case Axis.X:
                scale.x = val;
                break;
            case Axis.Y:
                scale.y = val;
                break;
            case Axis.Z:
                scale.z = val;
                break;
        }
        trans.localScale = scale;
    }

    float GetLocalScale(Transform trans, Axis theAxis)
    {
        // All three enum members are handled, so the zero default is returned only for a value
        // outside the enum.
        float val = 0;
        switch (theAxis)
        {
            case Axis.X:
                val = trans.localScale.x;
                break;
            case Axis.Y:
                val = trans.localScale.y;
                break;
            case Axis.Z:
                val = trans.localScale.z;
                break;
        }
        return val;
    }
}
