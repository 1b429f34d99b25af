/*
 * Makes a crown sway on the frog's head like a damped spring, driven by the acceleration of the
 * point under it on the head.
 */
using UnityEngine;

public class ToadCrown : MonoBehaviour {

    Rigidbody2D m_Rigidbody;
    CircleCollider2D m_Circle;
    Transform m_Transform;
    Transform m_Head;

    Vector3 prevPos = new Vector3(0,0,0);
    Vector3 prevVel = new Vector3(0, 0, 0);

    Vector3 centerInHeadCoordinates;

    public float m_ShakeAmount = 0.05f;
    public float m_ShakeSpring = 0.5f;
    public float m_ShakeDamp = 0.5f;

    float m_CurShake;
    float m_CurShakeVel;


    void Start () {
        m_Circle = GetComponent<CircleCollider2D>();
        m_Transform = transform;
        m_Head = transform.parent;

        // The collider centre is cached in head space so Update can follow it as the head moves.
        Vector3 center = m_Transform.TransformPoint(m_Circle.offset);
        centerInHeadCoordinates = m_Head.InverseTransformPoint(center);
        prevPos = center;
    }

	void Update ()
    {
        Vector3 curPos = m_Head.TransformPoint(centerInHeadCoordinates);
        // The finite differences use Time.fixedDeltaTime even though this runs in Update.
        Vector3 curVel = (curPos - prevPos) / Time.fixedDeltaTime;
        Vector3 curAcc = (curVel - prevVel) / Time.fixedDeltaTime;

        prevVel = curVel;
        prevPos = curPos;

        // Keep the angle within -180..180; for example, 200 becomes -160.
        while (m_CurShake > 180)
            m_CurShake -= 360;
        while (m_CurShake < -180)
            m_CurShake += 360;

        // Only the z part is used, so acceleration sideways to the head's up axis tips the crown.
        Vector3 vTorque = m_ShakeAmount * Vector3.Cross(m_Head.up, curAcc);

        float curShakeDamp = m_ShakeDamp;

        if( Frog.instance.IsInJump() )
        {
            curShakeDamp *= 3;
        }

        float dt = 1.0f / 60.0f;

        // Ten substeps of 1/60 s advance the spring by 1/6 s on every Update, whatever the frame
        // time.
        for (int iStep = 0; iStep < 10; ++iStep)
        {
            m_CurShakeVel += vTorque.z * dt;
            // spring back [ restore to zero ]
            m_CurShakeVel -= m_ShakeSpring * m_CurShake * dt;
            // damp
            m_CurShakeVel -= curShakeDamp * m_CurShakeVel * dt;
            m_CurShake += m_CurShakeVel * dt;
        }
        m_Transform.localEulerAngles = new Vector3(0, 0, m_CurShake);
    }
}
