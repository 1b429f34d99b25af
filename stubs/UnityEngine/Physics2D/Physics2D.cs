// Stand-in for UnityEngine's Physics2D: plain 2D physics written from the game's callers (not Unity's or Box2D's code) — semi-implicit Euler bodies, box contacts, triggers, raycasts, joints.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        static Vector2 s_Gravity = new Vector2(0f, -9.81f);

        // Contacts count while the boxes are apart by no more than this.
        const float Slop = 0.01f;
        // A body that moved further than this since the last step was put there, not swept there.
        const float MaxSweep = 1.5f;
        const int PositionIterations = 4;
        const int JointIterations = 10;
        const float BounceThreshold = 1f;

        static readonly HashSet<long> s_IgnoredPairs = new HashSet<long>();
        static readonly Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();
        static readonly List<Contact> s_PendingExits = new List<Contact>();
        static int s_Step;

        sealed class Contact
        {
            public Collider2D a, b;     // a: the side the normal points towards
            public bool trigger;
            public Vector2 normal;
        }

        public static Vector2 gravity { get { return s_Gravity; } set { s_Gravity = value; } }

        // Contacts and triggers between the two colliders are left out while ignored.
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (Object.IsNull(collider1) || Object.IsNull(collider2)) throw new ArgumentNullException(Object.IsNull(collider1) ? nameof(collider1) : nameof(collider2));
            long key = PairKey(collider1, collider2);
            if (ignore) s_IgnoredPairs.Add(key); else s_IgnoredPairs.Remove(key);
        }

        // Every collider on a layer in the mask that the ray meets within distance, triggers included, nearest first.
        // The direction need not be normalized; a ray starting inside a collider hits it at distance 0.
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = ~(1 << 2))
        {
            float len = direction.magnitude;
            if (results == null || results.Length == 0 || len < 1e-12f) return 0;
            float dx = direction.x / len, dy = direction.y / len;
            var hits = new List<RaycastHit2D>();
            foreach (var c in EngineHost.AllComponents<Collider2D>())
            {
                int layer = c.gameObject.layer;
                if (layer < 0 || layer > 31 || (layerMask & (1 << layer)) == 0) continue;
                c.GetWorldBox(out float x0, out float y0, out float x1, out float y1);
                if (origin.x >= x0 && origin.x <= x1 && origin.y >= y0 && origin.y <= y1)
                {
                    hits.Add(new RaycastHit2D(c, 0f, origin, new Vector2(-dx, -dy)));
                    continue;
                }
                float tIn = float.NegativeInfinity, tOut = float.PositiveInfinity;
                Vector2 n = Vector2.zero;
                if (!Slab(origin.x, dx, x0, x1, ref tIn, ref tOut, ref n, true)) continue;
                if (!Slab(origin.y, dy, y0, y1, ref tIn, ref tOut, ref n, false)) continue;
                if (tIn > tOut || tIn < 0f || tIn > distance) continue;
                hits.Add(new RaycastHit2D(c, tIn, new Vector2(origin.x + dx * tIn, origin.y + dy * tIn), n));
            }
            var order = new List<int>();
            for (int i = 0; i < hits.Count; i++) order.Add(i);
            order.Sort((i, j) => hits[i].distance != hits[j].distance ? hits[i].distance.CompareTo(hits[j].distance) : i.CompareTo(j));
            int count = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++) results[i] = hits[order[i]];
            return count;
        }

        static bool Slab(float o, float d, float lo, float hi, ref float tIn, ref float tOut, ref Vector2 n, bool xAxis)
        {
            if (Math.Abs(d) < 1e-12f) return o >= lo && o <= hi;
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            float enter = Math.Min(t1, t2), exit = Math.Max(t1, t2);
            if (enter > tIn)
            {
                tIn = enter;
                float s = d > 0f ? -1f : 1f;
                n = xAxis ? new Vector2(s, 0f) : new Vector2(0f, s);
            }
            if (exit < tOut) tOut = exit;
            return tIn <= tOut;
        }

        static long PairKey(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            if (x > y) { int t = x; x = y; y = t; }
            return ((long)x << 32) | (uint)y;
        }

        // ---- the step ----

        // One fixed step of dt seconds; the core calls it right after FixedUpdate.
        internal static void Internal_Simulate(float dt)
        {
            if (dt <= 0f) return;
            s_Step++;
            List<Rigidbody2D> bodies = EngineHost.AllComponents<Rigidbody2D>();
            List<Collider2D> colliders = EngineHost.AllComponents<Collider2D>();
            List<Joint2D> joints = EngineHost.AllComponents<Joint2D>();

            // Bodies take up positions the game gave their transforms; inertia comes from their colliders' boxes.
            foreach (var b in bodies)
            {
                b.SyncFromTransform();
                if (b.m_LastStep != s_Step - 1) b.m_PrevEndPos = b.m_Position;
                b.m_LastStep = s_Step;
                b.m_StepAngle = 0f;
                b.m_StepColliders.Clear();
            }
            foreach (var c in colliders)
            {
                c.m_StepBody = c.GetComponentInParent<Rigidbody2D>();
                if (c.m_StepBody != null) c.m_StepBody.m_StepColliders.Add(c);
            }
            foreach (var b in bodies) b.m_Inertia = InertiaOf(b);
            foreach (var j in joints) PrepareJoint(j);

            // Velocities: gravity, forces, drag.
            foreach (var b in bodies)
            {
                if (b.IsDynamic && !b.m_Sleeping)
                {
                    float inv = 1f / b.mass, g = b.gravityScale;
                    b.m_Velocity.x += (s_Gravity.x * g + b.m_Force.x * inv) * dt;
                    b.m_Velocity.y += (s_Gravity.y * g + b.m_Force.y * inv) * dt;
                    float damp = 1f / (1f + dt * b.drag);
                    b.m_Velocity.x *= damp; b.m_Velocity.y *= damp;
                    if (!b.freezeRotation) b.m_AngularVelocity += b.m_Torque / b.m_Inertia * Mathf.Rad2Deg * dt;
                    b.m_AngularVelocity *= 1f / (1f + dt * b.angularDrag);
                }
                b.m_Force = Vector2.zero;
                b.m_Torque = 0f;
            }

            foreach (var j in joints) if (j is SpringJoint2D s && s.frequency > 0f && j.m_BodyA != null) SolveSpring(s, dt);

            // Positions.
            foreach (var b in bodies)
            {
                if (!b.IsDynamic || b.m_Sleeping) continue;
                Place(b, Com(b) + b.m_Velocity * dt, b.m_StepAngle + b.m_AngularVelocity * dt);
            }

            SolveRigidJoints(joints, bodies, dt);

            bodies.Sort((p, q) => p.Depth.CompareTo(q.Depth));
            foreach (var b in bodies) b.WriteToTransform();

            // Contacts between the colliders' world boxes.
            foreach (var c in colliders) c.GetWorldBox(out c.m_X0, out c.m_Y0, out c.m_X1, out c.m_Y1);
            var found = FindContacts(colliders, joints);
            SolveContacts(found);

            foreach (var b in bodies) { b.WriteToTransform(); b.m_PrevEndPos = b.m_Position; }

            SendMessages(found);
        }

        // Inertia about the centre of mass, taken as the centre of the body's solid colliders' box.
        static float InertiaOf(Rigidbody2D b)
        {
            float x0 = float.PositiveInfinity, y0 = float.PositiveInfinity, x1 = float.NegativeInfinity, y1 = float.NegativeInfinity;
            foreach (var c in b.m_StepColliders)
            {
                if (c.isTrigger) continue;
                c.GetWorldBox(out float a0, out float b0, out float a1, out float b1);
                x0 = Math.Min(x0, a0); y0 = Math.Min(y0, b0); x1 = Math.Max(x1, a1); y1 = Math.Max(y1, b1);
            }
            if (x0 > x1) { b.m_ComOffset = Vector2.zero; return b.mass / 6f; }
            float w = x1 - x0, h = y1 - y0;
            Vector3 t = b.transform.position;   // the boxes are where the transform is
            b.m_ComOffset = new Vector2((x0 + x1) * 0.5f - t.x, (y0 + y1) * 0.5f - t.y);
            return Math.Max(b.mass * (w * w + h * h) / 12f, b.mass * 1e-4f);
        }

        static Vector2 Com(Rigidbody2D b) { return b.m_Position + Rotate(b.m_ComOffset, b.m_StepAngle); }

        // Puts the centre of mass at com, turned by angle degrees since the step began.
        static void Place(Rigidbody2D b, Vector2 com, float angle)
        {
            b.m_StepAngle = angle;
            b.m_Position = com - Rotate(b.m_ComOffset, angle);
        }

        // ---- joints ----

        static void PrepareJoint(Joint2D j)
        {
            j.m_BodyA = j.GetComponent<Rigidbody2D>();
            Rigidbody2D cb = j.connectedBody;
            j.m_BodyB = !Object.IsNull(cb) ? cb : null;
            // A joint whose connected body is gone or inactive does nothing.
            if (!ReferenceEquals(cb, null) && (j.m_BodyB == null || !cb.gameObject.activeInHierarchy)) j.m_BodyA = null;
            if (j.m_BodyA == null) return;
            Vector2 a = j.LocalAnchor;
            Transform ta = j.m_BodyA.transform;
            Vector3 pa = ta.TransformPoint(new Vector3(a.x, a.y, 0f)), oa = ta.position;
            j.m_OffA = new Vector2(pa.x - oa.x, pa.y - oa.y);
            if (j.m_BodyB != null)
            {
                Vector2 c = j.LocalConnectedAnchor;
                Transform tb = j.m_BodyB.transform;
                Vector3 pb = tb.TransformPoint(new Vector3(c.x, c.y, 0f)), ob = tb.position;
                j.m_OffB = new Vector2(pb.x - ob.x, pb.y - ob.y);
            }
        }

        internal static Vector2 Rotate(Vector2 v, float degrees)
        {
            if (degrees == 0f) return v;
            float r = degrees * Mathf.Deg2Rad, cs = (float)Math.Cos(r), sn = (float)Math.Sin(r);
            return new Vector2(v.x * cs - v.y * sn, v.x * sn + v.y * cs);
        }

        // Anchor offsets (from each body's centre of mass) and world anchors, at the bodies' current places.
        static void Anchors(Joint2D j, out Vector2 rA, out Vector2 pA, out Vector2 rB, out Vector2 pB)
        {
            Rigidbody2D A = j.m_BodyA, B = j.m_BodyB;
            rA = Rotate(j.m_OffA - A.m_ComOffset, A.m_StepAngle);
            pA = Com(A) + rA;
            if (B != null) { rB = Rotate(j.m_OffB - B.m_ComOffset, B.m_StepAngle); pB = Com(B) + rB; }
            else { rB = Vector2.zero; pB = j.LocalConnectedAnchor; }
        }

        static Vector2 PointVelocity(Rigidbody2D b, Vector2 r)
        {
            if (b == null) return Vector2.zero;
            float w = b.m_AngularVelocity * Mathf.Deg2Rad;
            return new Vector2(b.m_Velocity.x - w * r.y, b.m_Velocity.y + w * r.x);
        }

        static float InvMassOf(Rigidbody2D b) { return b == null || b.m_Sleeping ? 0f : b.InvMass; }
        static float InvInertiaOf(Rigidbody2D b) { return b == null || b.m_Sleeping ? 0f : b.InvInertia; }

        // A damped spring solved implicitly on the bodies' velocities at the anchors (stable at any frequency).
        // A rest length of 0 pulls along x and along y; otherwise along the line between the anchors.
        static void SolveSpring(SpringJoint2D s, float dt)
        {
            if (InvMassOf(s.m_BodyA) + InvMassOf(s.m_BodyB) == 0f) return;
            Anchors(s, out _, out Vector2 pA, out _, out Vector2 pB);
            Vector2 d = pB - pA;
            float len = d.magnitude;
            if (s.distance <= 1e-4f)
            {
                SpringAxis(s, new Vector2(1f, 0f), d.x, dt);
                SpringAxis(s, new Vector2(0f, 1f), d.y, dt);
            }
            else if (len > 1e-6f) SpringAxis(s, d / len, len - s.distance, dt);
        }

        static void SpringAxis(SpringJoint2D s, Vector2 u, float stretch, float dt)
        {
            Rigidbody2D A = s.m_BodyA, B = s.m_BodyB;
            float invA = InvMassOf(A), invB = InvMassOf(B), iA = InvInertiaOf(A), iB = InvInertiaOf(B);
            Anchors(s, out Vector2 rA, out _, out Vector2 rB, out _);
            float cA = rA.x * u.y - rA.y * u.x, cB = rB.x * u.y - rB.y * u.x;
            float k = invA + invB + iA * cA * cA + iB * cB * cB;
            if (k <= 0f) return;
            float omega = 2f * Mathf.PI * s.frequency, zeta = s.dampingRatio;
            float w = Vector2.Dot(PointVelocity(B, rB) - PointVelocity(A, rA), u);
            float w2 = (w - omega * omega * dt * stretch) / (1f + 2f * zeta * omega * dt + omega * omega * dt * dt);
            float lambda = -(w2 - w) / k;
            A.m_Velocity += u * (lambda * invA);
            A.m_AngularVelocity += iA * cA * lambda * Mathf.Rad2Deg;
            if (B != null)
            {
                B.m_Velocity -= u * (lambda * invB);
                B.m_AngularVelocity -= iB * cB * lambda * Mathf.Rad2Deg;
            }
        }

        // Distance and hinge joints (and springs of frequency 0) as position constraints, solved in turn a few
        // times; the bodies' velocities then take up the corrections.
        static void SolveRigidJoints(List<Joint2D> joints, List<Rigidbody2D> bodies, float dt)
        {
            bool any = false;
            foreach (var j in joints) if (j.m_BodyA != null && !(j is SpringJoint2D s && s.frequency > 0f) && (j is DistanceJoint2D || j is HingeJoint2D || j is SpringJoint2D)) { any = true; break; }
            if (!any) return;
            foreach (var b in bodies) { b.m_SavedPos = Com(b); b.m_SavedAngle = b.m_StepAngle; }
            for (int it = 0; it < JointIterations; it++)
            {
                foreach (var j in joints)
                {
                    if (j.m_BodyA == null) continue;
                    if (j is DistanceJoint2D dj) SolveDistance(j, dj.distance);
                    else if (j is HingeJoint2D) SolveDistance(j, 0f);
                    else if (j is SpringJoint2D sj && sj.frequency <= 0f) SolveDistance(j, sj.distance);
                }
            }
            foreach (var b in bodies)
            {
                if (!b.IsDynamic || b.m_Sleeping) continue;
                b.m_Velocity += (Com(b) - b.m_SavedPos) / dt;
                b.m_AngularVelocity += (b.m_StepAngle - b.m_SavedAngle) / dt;
            }
        }

        static void SolveDistance(Joint2D j, float target)
        {
            Rigidbody2D A = j.m_BodyA, B = j.m_BodyB;
            float invA = InvMassOf(A), invB = InvMassOf(B), iA = InvInertiaOf(A), iB = InvInertiaOf(B);
            Anchors(j, out Vector2 rA, out Vector2 pA, out Vector2 rB, out Vector2 pB);
            Vector2 d = pB - pA;
            float len = d.magnitude;
            if (len < 1e-6f) return;
            Vector2 n = d / len;
            float err = len - target;
            float cA = rA.x * n.y - rA.y * n.x, cB = rB.x * n.y - rB.y * n.x;
            float w = invA + invB + iA * cA * cA + iB * cB * cB;
            if (w <= 0f) return;
            float lambda = err / w;
            Place(A, Com(A) + n * (lambda * invA), A.m_StepAngle + iA * cA * lambda * Mathf.Rad2Deg);
            if (B != null) Place(B, Com(B) - n * (lambda * invB), B.m_StepAngle - iB * cB * lambda * Mathf.Rad2Deg);
        }

        // ---- contacts ----

        static bool Jointed(List<Joint2D> joints, Rigidbody2D p, Rigidbody2D q)
        {
            if (ReferenceEquals(p, null) || ReferenceEquals(q, null)) return false;
            foreach (var j in joints)
                if ((ReferenceEquals(j.m_BodyA, p) && ReferenceEquals(j.m_BodyB, q)) || (ReferenceEquals(j.m_BodyA, q) && ReferenceEquals(j.m_BodyB, p))) return true;
            return false;
        }

        static Vector2 Moved(Collider2D c)
        {
            Rigidbody2D b = c.m_StepBody;
            if (b == null) return Vector2.zero;
            Vector2 d = b.m_Position - b.m_PrevEndPos;
            return d.sqrMagnitude > MaxSweep * MaxSweep ? Vector2.zero : d;
        }

        static List<Contact> FindContacts(List<Collider2D> colliders, List<Joint2D> joints)
        {
            // Each collider's box swept over the step (with the slop), sorted by its left edge.
            int n = colliders.Count;
            var sx0 = new float[n]; var sx1 = new float[n]; var sy0 = new float[n]; var sy1 = new float[n];
            var order = new int[n];
            for (int i = 0; i < n; i++)
            {
                Collider2D c = colliders[i];
                Vector2 d = Moved(c);
                sx0[i] = Math.Min(c.m_X0, c.m_X0 - d.x) - Slop; sx1[i] = Math.Max(c.m_X1, c.m_X1 - d.x) + Slop;
                sy0[i] = Math.Min(c.m_Y0, c.m_Y0 - d.y) - Slop; sy1[i] = Math.Max(c.m_Y1, c.m_Y1 - d.y) + Slop;
                order[i] = i;
            }
            Array.Sort(order, (i, k) => sx0[i] != sx0[k] ? sx0[i].CompareTo(sx0[k]) : i.CompareTo(k));

            var found = new List<Contact>();
            for (int oi = 0; oi < n; oi++)
            {
                int i = order[oi];
                for (int ok = oi + 1; ok < n && sx0[order[ok]] <= sx1[i]; ok++)
                {
                    int k = order[ok];
                    if (sy0[k] > sy1[i] || sy0[i] > sy1[k]) continue;
                    // Keep the pair in creation order, so which side is `a` does not depend on the sort.
                    Collider2D a = colliders[Math.Min(i, k)], b = colliders[Math.Max(i, k)];
                    Rigidbody2D ba = a.m_StepBody, bb = b.m_StepBody;
                    if (ReferenceEquals(ba, null) && ReferenceEquals(bb, null)) continue;
                    if (ReferenceEquals(ba, bb)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynA = !ReferenceEquals(ba, null) && ba.IsDynamic, dynB = !ReferenceEquals(bb, null) && bb.IsDynamic;
                    if (!trigger && !dynA && !dynB) continue;
                    if (s_IgnoredPairs.Count > 0 && s_IgnoredPairs.Contains(PairKey(a, b))) continue;

                    if (trigger)
                    {
                        if (Overlap(a.m_X0, a.m_X1, b.m_X0, b.m_X1) >= -Slop && Overlap(a.m_Y0, a.m_Y1, b.m_Y0, b.m_Y1) >= -Slop)
                            found.Add(new Contact { a = a, b = b, trigger = true });
                        continue;
                    }
                    if (Jointed(joints, ba, bb)) continue;
                    // The normal points towards a dynamic side.
                    Collider2D p = dynA ? a : b, q = dynA ? b : a;
                    if (Detect(p, q, out Vector2 normal))
                        found.Add(new Contact { a = p, b = q, normal = normal });
                }
            }
            return found;
        }

        static float Overlap(float a0, float a1, float b0, float b1) { return Math.Min(a1, b1) - Math.Max(a0, b0); }

        // Whether the box of a touches the box of b now or passed into it during the step; the normal (from b's
        // surface towards a) is along the axis a came in by, or of least penetration when that is unclear.
        static bool Detect(Collider2D a, Collider2D b, out Vector2 normal)
        {
            normal = Vector2.zero;
            Vector2 dA = Moved(a), dB = Moved(b);
            float ox = Overlap(a.m_X0, a.m_X1, b.m_X0, b.m_X1), oy = Overlap(a.m_Y0, a.m_Y1, b.m_Y0, b.m_Y1);
            // The boxes at the start of the step.
            float px = Overlap(a.m_X0 - dA.x, a.m_X1 - dA.x, b.m_X0 - dB.x, b.m_X1 - dB.x);
            float py = Overlap(a.m_Y0 - dA.y, a.m_Y1 - dA.y, b.m_Y0 - dB.y, b.m_Y1 - dB.y);
            float acx0 = (a.m_X0 + a.m_X1) * 0.5f - dA.x, acy0 = (a.m_Y0 + a.m_Y1) * 0.5f - dA.y;
            float bcx0 = (b.m_X0 + b.m_X1) * 0.5f - dB.x, bcy0 = (b.m_Y0 + b.m_Y1) * 0.5f - dB.y;
            bool xAxis;
            float sign;
            if (ox >= -Slop && oy >= -Slop)
            {
                if (px > Slop && py <= Slop) { xAxis = false; sign = acy0 >= bcy0 ? 1f : -1f; }
                else if (py > Slop && px <= Slop) { xAxis = true; sign = acx0 >= bcx0 ? 1f : -1f; }
                else
                {
                    xAxis = ox < oy;
                    sign = xAxis ? ((a.m_X0 + a.m_X1) >= (b.m_X0 + b.m_X1) ? 1f : -1f) : ((a.m_Y0 + a.m_Y1) >= (b.m_Y0 + b.m_Y1) ? 1f : -1f);
                }
            }
            else
            {
                // Not touching now: did a pass through b during the step (a fast, thin crossing)?
                float rx = dA.x - dB.x, ry = dA.y - dB.y;
                if (rx * rx + ry * ry < Slop * Slop) return false;
                float tIn = float.NegativeInfinity, tOut = float.PositiveInfinity;
                bool inX = SweepAxis(a.m_X0 - dA.x, a.m_X1 - dA.x, b.m_X0 - dB.x, b.m_X1 - dB.x, rx, ref tIn, ref tOut, out _);
                bool inY = SweepAxis(a.m_Y0 - dA.y, a.m_Y1 - dA.y, b.m_Y0 - dB.y, b.m_Y1 - dB.y, ry, ref tIn, ref tOut, out bool enteredY);
                if (!inX || !inY || tIn > tOut || tIn < 0f || tIn > 1f) return false;
                // The axis entered last is the one a came in by.
                xAxis = !enteredY;
                sign = xAxis ? (rx > 0f ? -1f : 1f) : (ry > 0f ? -1f : 1f);
            }
            normal = xAxis ? new Vector2(sign, 0f) : new Vector2(0f, sign);
            return true;
        }

        // Entry and exit times of a moving interval [a0,a1] (moving by r over the step) against [b0,b1];
        // `entered` tells whether this axis set the latest entry time so far.
        static bool SweepAxis(float a0, float a1, float b0, float b1, float r, ref float tIn, ref float tOut, out bool entered)
        {
            entered = false;
            if (Math.Abs(r) < 1e-9f) return Overlap(a0, a1, b0, b1) > 0f;
            float enter = r > 0f ? (b0 - a1) / r : (b1 - a0) / r;
            float exit = r > 0f ? (b1 - a0) / r : (b0 - a1) / r;
            if (enter > tIn) { tIn = enter; entered = true; }
            if (exit < tOut) tOut = exit;
            return true;
        }

        // How far a sits inside b along the normal (negative: a gap).
        static float Penetration(Collider2D a, Collider2D b, Vector2 n)
        {
            if (n.x > 0f) return b.m_X1 - a.m_X0;
            if (n.x < 0f) return a.m_X1 - b.m_X0;
            if (n.y > 0f) return b.m_Y1 - a.m_Y0;
            return a.m_Y1 - b.m_Y0;
        }

        static void MoveBody(Rigidbody2D body, Vector2 delta)
        {
            body.m_Position += delta;
            foreach (var c in body.m_StepColliders) { c.m_X0 += delta.x; c.m_X1 += delta.x; c.m_Y0 += delta.y; c.m_Y1 += delta.y; }
        }

        static float Friction(Collider2D c) { var m = c.sharedMaterial; return Object.IsNull(m) ? 0.4f : m.friction; }
        static float Bounciness(Collider2D c) { var m = c.sharedMaterial; return Object.IsNull(m) ? 0f : m.bounciness; }

        // Pushes the dynamic side(s) out along the normal, then removes the closing speed (bouncing back by the
        // materials' bounciness) and damps the sliding speed by their friction.
        static void SolveContacts(List<Contact> found)
        {
            for (int it = 0; it < PositionIterations; it++)
            {
                foreach (var c in found)
                {
                    if (c.trigger) continue;
                    Rigidbody2D A = c.a.m_StepBody, B = c.b.m_StepBody;
                    float invA = A != null ? A.InvMass : 0f, invB = B != null ? B.InvMass : 0f;
                    if (invA + invB == 0f) continue;
                    float pen = Penetration(c.a, c.b, c.normal);
                    if (pen <= 0f) continue;
                    if (invA > 0f) MoveBody(A, c.normal * (pen * invA / (invA + invB)));
                    if (invB > 0f) MoveBody(B, c.normal * (-pen * invB / (invA + invB)));
                }
            }
            foreach (var c in found)
            {
                if (c.trigger) continue;
                Rigidbody2D A = c.a.m_StepBody, B = c.b.m_StepBody;
                float invA = A != null ? A.InvMass : 0f, invB = B != null ? B.InvMass : 0f;
                if (invA + invB == 0f) continue;
                Vector2 vA = A.m_Velocity, vB = B != null ? B.m_Velocity : Vector2.zero;
                Vector2 n = c.normal;
                float vn = Vector2.Dot(vA - vB, n);
                if (vn >= 0f) continue;
                float e = -vn > BounceThreshold ? Math.Max(Bounciness(c.a), Bounciness(c.b)) : 0f;
                float jn = -(1f + e) * vn / (invA + invB);
                Vector2 t = new Vector2(-n.y, n.x);
                float vt = Vector2.Dot(vA - vB, t);
                float mu = (float)Math.Sqrt(Math.Max(Friction(c.a), 0f) * Math.Max(Friction(c.b), 0f));
                float jt = Mathf.Clamp(-vt / (invA + invB), -mu * jn, mu * jn);
                Vector2 impulse = n * jn + t * jt;
                if (invA > 0f) { A.m_Velocity += impulse * invA; A.m_Sleeping = false; }
                if (invB > 0f) { B.m_Velocity -= impulse * invB; B.m_Sleeping = false; }
            }
        }

        // ---- messages ----

        static void SendMessages(List<Contact> found)
        {
            var now = new Dictionary<long, Contact>();
            foreach (var c in found) now[PairKey(c.a, c.b)] = c;
            var ended = new List<Contact>();
            foreach (var kv in s_Contacts) if (!now.ContainsKey(kv.Key)) ended.Add(kv.Value);
            var began = new HashSet<long>();
            foreach (var kv in now) if (!s_Contacts.ContainsKey(kv.Key)) began.Add(kv.Key);
            s_Contacts.Clear();
            foreach (var kv in now) s_Contacts[kv.Key] = kv.Value;

            var gone = s_PendingExits.ToArray();
            s_PendingExits.Clear();
            foreach (var c in gone) Send(c, c.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", true);
            foreach (var c in ended) Send(c, c.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", true);
            foreach (var kv in now)
            {
                // A message sent earlier in this step may have ended the contact already.
                if (!s_Contacts.TryGetValue(kv.Key, out var c) || c != kv.Value) continue;
                bool enter = began.Contains(kv.Key);
                Send(c, c.trigger ? (enter ? "OnTriggerEnter2D" : "OnTriggerStay2D") : (enter ? "OnCollisionEnter2D" : "OnCollisionStay2D"), false);
            }
        }

        // To the collider's object and, if it is another one, its body's object, on each side.
        static void Send(Contact c, string message, bool exit)
        {
            Rigidbody2D ba = c.a.m_StepBody, bb = c.b.m_StepBody;
            object toA, toB;
            if (c.trigger) { toA = c.b; toB = c.a; }
            else
            {
                toA = new Collision2D(c.b, bb, exit ? new ContactPoint2D[0] : new[] { new ContactPoint2D(c.normal) });
                toB = new Collision2D(c.a, ba, exit ? new ContactPoint2D[0] : new[] { new ContactPoint2D(-c.normal) });
            }
            SendTo(c.a, ba, message, toA);
            SendTo(c.b, bb, message, toB);
        }

        static void SendTo(Collider2D collider, Rigidbody2D body, string message, object arg)
        {
            if (Object.IsNull(collider)) return;
            GameObject go = collider.gameObject;
            if (go != null && go.activeInHierarchy) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (!Object.IsNull(body) && body.gameObject != go && body.gameObject.activeInHierarchy)
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        // A collider that is disabled, deactivated or destroyed ends its contacts at once; the exit messages go out
        // with the next step's messages, to the sides that are still there and active.
        internal static void Internal_ColliderGone(Collider2D collider, bool destroyed)
        {
            List<long> keys = null;
            foreach (var kv in s_Contacts)
                if (ReferenceEquals(kv.Value.a, collider) || ReferenceEquals(kv.Value.b, collider)) (keys ??= new List<long>()).Add(kv.Key);
            if (keys != null)
            {
                foreach (var k in keys) { s_PendingExits.Add(s_Contacts[k]); s_Contacts.Remove(k); }
            }
            if (destroyed && s_IgnoredPairs.Count > 0)
            {
                int id = collider.GetInstanceID();
                s_IgnoredPairs.RemoveWhere(k => (int)(k >> 32) == id || (int)(uint)k == id);
            }
        }
    }
}
