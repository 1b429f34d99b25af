/*
 * Builds a random two-axis shake as a pair of animation curves and samples them over time.
 * GenerateShake must run before SampleShake gives any shake; until then the length is 0 and
 * sampling returns zero.
 */
using UnityEngine;

public class ShakeGenerator : MonoBehaviour
{
    public AnimationCurve m_ShakeX;
    public AnimationCurve m_ShakeY;
    float m_CurveLength;

    public void GenerateShake( float fTime, int num_samples, float amplitude)
    {
        m_ShakeX = new AnimationCurve();

        // At least 2 samples are needed for the fraction below; with 5 samples over 1 second, keys
        // fall at 0, 0.25, 0.5, 0.75 and 1.
        num_samples = Mathf.Clamp(num_samples, 2, 1024);

        Keyframe[] arrXframes = new Keyframe[num_samples];
        Keyframe[] arrYframes = new Keyframe[num_samples];

        for (int i = 0; i < num_samples; ++i)
        {
            float fFraction = (float)i / (float)(num_samples - 1);
            float fRandom = Random.value * 2f - 1f;

            // A linear fade: with 5 samples the amplitude weights are 1, 0.75, 0.5, 0.25 and 0, so
            // the last key is always 0.
            float fRemaining = 1f - fFraction;
            float fValue = fRandom * amplitude * fRemaining;
            float fKeyTime = fFraction * fTime;
            arrXframes[i].value = fValue;
            arrXframes[i].time = fKeyTime;

            fRandom = Random.value * 2f - 1f;
            fValue = fRandom * amplitude * fRemaining;
            arrYframes[i].value = fValue;
            arrYframes[i].time = fKeyTime;
                 
            //2) set the tangent or not
            if (i > 0)
            {
                // Setting both tangents at a shared key to the slope of the segment before it
                // makes that segment a straight line between its keys.
                float fSlope = ((arrXframes[i].value - arrXframes[i - 1].value) / (arrXframes[i].time - arrXframes[i - 1].time));
                arrXframes[i - 1].outTangent = fSlope;
                arrXframes[i].inTangent = fSlope;

                fSlope = ((arrYframes[i].value - arrYframes[i-1].value) / (arrYframes[i].time - arrYframes[i - 1].time));
                arrYframes[i - 1].outTangent = fSlope;
                arrYframes[i].inTangent = fSlope;
            }
        }
        //Set the animation Curve
        m_ShakeX = new AnimationCurve(arrXframes);
        m_ShakeY = new AnimationCurve(arrYframes);

        m_CurveLength = fTime;
    }

    public Vector2 SampleShake( float fTime)
    {
        if(m_CurveLength <=0)
        {
            return new Vector2( 0f, 0f );
        }
        
        // Times past the end stay at the last key, whose value is 0, so a finished shake rests at
        // zero offset.
        if( fTime >= m_CurveLength)
        {
            fTime = m_CurveLength;
        }
            
        return new Vector2(m_ShakeX.Evaluate(fTime), m_ShakeY.Evaluate(fTime));
    }

}
