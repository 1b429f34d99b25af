/*
 * Applies torque to a 2D rigidbody to turn it back toward the up direction it had at
 * initialisation, measured in the space of a reference transform, or the parent, or the world.
 * Init records that rest direction and a dead band; FixedUpdate compares it with the current up
 * vector. The turning error is the z of their cross product, the sine of the signed angle. It is
 * reduced by the dead band, flipped for Y-rotated sprites, shaped by an exponent and scaled by the
 * bend strength.
 */
using UnityEngine;

public class KeepDirection2D : MonoBehaviour
{
    public Transform m_RelativeTo;

    public float m_AngleDeadBand;
    /// <summary>
    /// Sine of m_AngleDeadBand, so it can be compared directly with the cross-product z; 10 degrees
    /// gives about 0.174.
    /// </summary>
    float m_CrossDeadBand;

    bool m_bNeedsInit = true;

    Transform m_Transform;
    Rigidbody2D m_RigidBody2D;
    Vector3 m_vUpInParentLocal;

    bool m_bYRotateFlip = false;

    public float m_fBendStrength;
    public float m_fBendExponent = 2f;

    void Init()
    {
        m_Transform = transform;
        m_RigidBody2D = GetComponent<Rigidbody2D>();

        if (m_RelativeTo != null)
        {
            // The rest direction is stored in reference-local space, so moving or rotating the
            // reference later does not count as a turning error.
            m_vUpInParentLocal = m_RelativeTo.worldToLocalMatrix.MultiplyVector(m_Transform.up);
        }
        else
            if (this.transform.parent != null)
            {
                m_vUpInParentLocal = m_Transform.parent.worldToLocalMatrix.MultiplyVector(m_Transform.up);
            }
            else
            {
                m_vUpInParentLocal = m_Transform.up;
            }
        m_vUpInParentLocal.Normalize();

        // Any change to m_AngleDeadBand takes effect only on the next Init, through ReInit or a
        // spawn.
        m_CrossDeadBand = Mathf.Sin(Mathf.Deg2Rad * m_AngleDeadBand);

        m_bYRotateFlip = false;
        if (m_Transform.eulerAngles.y > 90f) // Sprites with a Y rotation flip the x/z values!
        {
            m_bYRotateFlip = true;
        }

        m_bNeedsInit = false;
    }

    public void ReInit()
    {
        Init();
    }

    /// <summary>
    /// Marks the rest direction for re-capture, so the next FixedUpdate uses the pose at spawn
    /// time.
    /// </summary>
    void OnSpawn()
    {
        m_bNeedsInit = true;
    }

    void FixedUpdate()
    {
        if (m_bNeedsInit == true)
        {
            Init();
        }

        Vector3 vCurUp;
        if (m_RelativeTo != null)
        {
            vCurUp = m_RelativeTo.worldToLocalMatrix.MultiplyVector(m_Transform.up);
        }
        else
            if (m_Transform.parent)
            {
                vCurUp = m_Transform.parent.worldToLocalMatrix.MultiplyVector(m_Transform.up);
            }
            else
            {
                vCurUp = m_Transform.up;
            }
        vCurUp.Normalize();

        // With the current up vector rotated clockwise by θ from rest, the z is sin θ and
        // positive, giving counterclockwise torque that turns it back.
        Vector3 vCross = Vector3.Cross(vCurUp, m_vUpInParentLocal);
        
        if (Mathf.Abs(vCross.z) < m_CrossDeadBand)
        {
            vCross.z = 0f;
        }
        else
        {
            // Shrinks the error toward zero by the dead band, so the torque rises smoothly from
            // zero at the band edge: with a 10 degree band and a 30 degree tilt, 0.5 - 0.174 =
            // 0.326.
            vCross.z -= m_CrossDeadBand * Mathf.Sign(vCross.z);
        }


        if(m_bYRotateFlip == true)
        {
            vCross.z *= -1f;
        }
        // The power keeps the sign; with exponent 2, 0.326 becomes about 0.106 before it is
        // multiplied by m_fBendStrength.
        vCross.z = Mathf.Pow(Mathf.Abs(vCross.z), m_fBendExponent) * Mathf.Sign(vCross.z);

        m_RigidBody2D.AddTorque(vCross.z * m_fBendStrength);
    }
}
