/*
 * Spawns a batch of UI fly effects: each is a particle copied under a canvas, with an item icon
 * under its "Item" child, that may hop in place three times and then curves toward its own target.
 * setFlyEffect builds one FlyObj per index, starts its FlyRoutine coroutine on the caller's
 * MonoBehaviour, and registers a TimerMgr entry whose second delegate drives UpdateJump and whose
 * first destroys the particles. FlyRoutine then calls FlyToTarget, which registers its own timer
 * to move the particle and send an End event. The camera, gravity flag, timer keys and flyObjs
 * list are static and shared by every batch, and cleanFlyEffect unregisters and destroys what they
 * track.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace melbeVo.UI
{
    public class FlyObj
    {
        //======================================================================================================
        public enum Enum_Fly
        {
            /// <summary>
            /// The name of End is the event type sent when a flight finishes.
            /// </summary>
            End,
        }
        //======================================================================================================
        /// <summary>
        /// 创建飞行特效
        /// </summary>
        /// <param name="noGravity">无零力效果</param>
        public static void setFlyEffect(int count, MonoBehaviour mono, Transform partical, Transform[] items, Transform[] targets, Canvas _canvas, Camera cam, Transform fromTran = null, bool noGravity = false)
        {
            DebugTool.LogRed("---------方法里面");
            // items and targets must hold at least count entries, since index i is read from both.
            // s_camera and s_noGravity are overwritten on every call, so a later batch also
            // changes them for flights still running.
            s_camera = cam;
            s_noGravity = noGravity;
            // Keys run from 0 to count-1, so the timer delegates can index the dictionary with j
            // and i like a list.
            var list = new Dictionary<int, FlyObj>();
            int i = 0;
            while (i < count)
            {
                var v = new FlyObj();
                DebugTool.LogRed("---------循环里面");
                v.Init(partical, items[i], targets[i], _canvas, fromTran);
                list.Add(i, v);
                mono.StartCoroutine(list[i].FlyRoutine(mono));
                flyObjs.Add(v);
                i++;
            }
            // A random float suffix gives each registration its own key, and recording it in
            // s_timerKeys lets cleanFlyEffect cancel it early.
            var key = "DestroyFly" + Random.Range(0, 1f);
            s_timerKeys.Add(key);
            // The first delegate destroys each particle; the second is the per-step delegate that
            // animates the hops.
            TimerMgr.Register(key, 2, () =>
            {
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j] != null && list[j].m_partical != null)
                    {
                        DebugTool.LogRed("销毁特效" + list[j].m_partical);
                        GameObject.Destroy(list[j].m_partical);
                    }
                }
                list.Clear();
                list = null;
            },
                () =>
            {
                // i is the loop counter captured from above, reset here so each step walks every
                // entry again; UpdateJump returns at once for objects whose hops are over.
                i = 0;
                while (i < list.Count)
                {
                    list[i].UpdateJump();
                    i++;
                }
            });
        }

        /// <summary>
        /// 清除飞行动画
        /// </summary>
        public static void cleanFlyEffect()
        {
            // Unregistering first stops the delegates before the objects they move are destroyed.
            for (int j = 0; j < s_timerKeys.Count; j++)
            {
                TimerMgr.UnRegister(s_timerKeys[j]);
            }
            s_timerKeys.Clear();
            for (int j = 0; j < flyObjs.Count; j++)
            {
                if (flyObjs[j] != null)
                {
                    GameObject.Destroy(flyObjs[j].m_partical);
                    GameObject.Destroy(flyObjs[j].m_itemIco);
                }
            }
            flyObjs.Clear();
        }
        //=========================================================
        private static Camera s_camera;
        private static List<string> s_timerKeys = new List<string>();
        private static bool s_noGravity = false;
        public static List<FlyObj> flyObjs = new List<FlyObj>();
        //=========================================================
        Transform m_particalTran;
        Transform m_particalPrefab;
        Transform m_target;
        Canvas m_canvas;
        int m_flyCount = 0;
        /// <summary>
        /// Added to the particle's x on every UpdateJump step, so the total drift depends on how
        /// many steps run.
        /// </summary>
        float m_offsetX;
        Transform m_itemPrefab;
        Vector3 m_startPos;
        public GameObject m_partical;
        public GameObject m_itemIco;
        float m_time;
        float m_startY;
        float m_initSpeed;
        /// <summary>
        /// With m_gravity 2.5 and m_maxHeight 1, ResetJump gives an initial speed of sqrt(5), about
        /// 2.236.
        /// </summary>
        float m_gravity = 2.5f;
        float m_height;
        float m_maxHeight = 1;
        bool m_isJumping = false;
        float m_randomY = 0;
        float m_randomX = 0;
        float m_flyTime = 0;
        Vector3 m_lastPos;

        void Init(Transform partical, Transform item, Transform target, Canvas canvas, Transform fromTran = null)
        {
            m_itemPrefab = item;
            m_particalPrefab = partical;
            // This moves the passed-in prefab's own transform to the origin.
            m_particalPrefab.position = Vector3.zero;
            if (fromTran == null)
            {
                DebugTool.LogError("fromTran is null");
            }
            // Without fromTran the flight starts at the world origin, after logging an error.
            m_startPos = fromTran == null ? Vector3.zero : fromTran.position;
            m_target = target;
            m_canvas = canvas;
        }

        IEnumerator FlyRoutine(MonoBehaviour mono)
        {
            if (!mono.isActiveAndEnabled)
            {
                DebugTool.LogRed("当前不能协程");
                yield break;
            }
            if (s_camera == null)
            {
                DebugTool.LogRed("相机为空");
                yield break;
            }
            if (m_particalPrefab == null)
            {
                DebugTool.LogError("特效为空");
            }
            m_partical = UGUItools.CreateCompByPrefab(m_particalPrefab.gameObject, m_canvas.gameObject);
            m_partical.SetActive(true);
            m_partical.transform.position = m_startPos;
            // After placing it at the start in world space, only the local z is forced to -1; x
            // and y are kept.
            m_partical.transform.localPosition = new Vector3(m_partical.transform.localPosition.x, m_partical.transform.localPosition.y, -1);
            m_particalTran = m_partical.transform;
            // The particle prefab must have a child named "Item" to hold the icon.
            m_itemIco = UGUItools.CreateCompByPrefab(m_itemPrefab.gameObject, m_partical.transform.Find("Item").gameObject);
            m_itemIco.transform.localScale = Vector3.one * 0.6f;
            // A particle without a RectTransform is scaled up by 50.
            if (m_particalTran.GetComponent<RectTransform>() == null)
                m_particalTran.localScale = Vector3.one * 50f;
            if (!s_noGravity)
            {
                m_isJumping = true;
                // The first hop adds a random drift between -0.01 and 0.01; the later hops add
                // only tiny constants, so the first sets the direction.
                m_offsetX = m_offsetX + 0.005f * UnityEngine.Random.Range(-2f, 2f);
                ResetJump();
                // Each wait roughly spans one hop, which lands after about 0.3 s (see UpdateJump).
                // After each wait the coroutine quits if mono is inactive or the camera was
                // cleared.
                yield return new WaitForSeconds(0.315f);
                if (!mono.isActiveAndEnabled)
                    yield break;
                if (s_camera == null)
                {
                    yield break;
                }
                m_offsetX = m_offsetX + 0.0005f;
                ResetJump();
                yield return new WaitForSeconds(0.315f);
                if (!mono.isActiveAndEnabled)
                    yield break;
                if (s_camera == null)
                {
                    yield break;
                }
                m_offsetX = m_offsetX + 0.000001f;
                ResetJump();
                yield return new WaitForSeconds(0.3f);
                if (!mono.isActiveAndEnabled)
                    yield break;
                if (s_camera == null)
                {
                    yield break;
                }
                // After 0.315 + 0.315 + 0.3 s of hopping the particle rests 0.2 s, so the flight
                // starts about 1.13 s in.
                m_isJumping = false;
                yield return new WaitForSeconds(0.2f);
                if (!mono.isActiveAndEnabled)
                    yield break;
                if (s_camera == null)
                {
                    yield break;
                }
            }
            try
            {
                // Height 0 is passed, so the target screen point is not raised.
                this.FlyToTarget(m_particalTran, m_target, 0);
            }
            catch (System.Exception e)
            {
                DebugTool.LogError("FlyToTarget error: " + e.Message);
            }
        }

        void UpdateJump()
        {
            if (!m_isJumping)
            {
                return;
            }
            // Time runs at twice real speed and height is (v0 - 3.75t)t. With v0 2.236 it peaks
            // near t 0.298 at about 0.333, and returns to m_startY near t 0.596, about 0.3 real
            // seconds.
            m_time += Time.deltaTime * 2;
            m_height = (m_initSpeed - m_gravity * m_time * 1.5f) * m_time;
            float y = m_startY + m_height;
            if (m_particalTran != null)
            {
                m_particalTran.position = new Vector3(m_particalTran.position.x + m_offsetX, y, m_particalTran.position.z);
            }
        }

        void ResetJump()
        {
            if (m_particalTran == null)
            {
                return;
            }
            // This speed would reach m_maxHeight under plain gravity, but the extra 1.5 factor in
            // UpdateJump cuts the peak to a third of it.
            m_initSpeed = Mathf.Sqrt(2 * m_gravity * m_maxHeight);
            // Each hop starts from the particle's current height.
            m_startY = m_particalTran.position.y;
            m_time = 0f;
        }


        void FlyToTarget(Transform particalTran, Transform targetTran, float height = 5)
        {
            if (targetTran == null || particalTran == null || s_camera == null)
            {
                if (particalTran != null)
                    GameObject.Destroy(particalTran.gameObject);
                return;
            }
            Vector3 position = particalTran.position;
            // The target is moved to the particle's z so the path stays at its depth.
            Vector3 v = new Vector3(targetTran.position.x, targetTran.position.y, position.z);
            m_randomX = UnityEngine.Random.Range(-5f, 5f);
            m_randomY = UnityEngine.Random.Range(-1f, 1f);
            // pos is the midpoint shifted by a random amount (x in -5..5, y in -1..1) and by 2.5
            // in z. Start and end are kept relative to it, so Slerp, which arcs around the origin,
            // bends the path around this point.
            Vector3 pos = (position + v) * 0.5f;
            pos = pos - new Vector3(m_randomX, m_randomY, -2.5f);
            var startOffset = position - pos;
            // The target, relative to pos, goes to screen space here and back to world space on
            // each step, where height and a -0.1 z shift are applied.
            var targetpoint = s_camera.WorldToScreenPoint(v - pos);
            var key = "interp" + Random.Range(0, 1f);
            s_timerKeys.Add(key);
            // locked makes the early-end branch below unregister and send its event only once.
            bool locked = false;
            TimerMgr.Register(key, 1, () =>
            {
                DebugTool.LogRed("移除计时器");
                if (targetTran != null)
                {
                    Facade.instance.DispatchEvent(new CEvent(Enum_Fly.End.ToString(), targetTran.name, m_lastPos));
                }
                if (particalTran != null)
                {
                    GameObject.Destroy(particalTran.gameObject);
                }
            },
           () =>
            {
                // If the particle was destroyed elsewhere, the timer is cancelled and End is still
                // sent with the last recorded position.
                if (particalTran == null && !locked)
                {
                    locked = true;
                    TimerMgr.UnRegister(key);
                    DebugTool.LogRed("特殊销毁");
                    if (targetTran != null)
                    {
                        Facade.instance.DispatchEvent(new CEvent(Enum_Fly.End.ToString(), targetTran.name, m_lastPos));
                    }
                    return;
                }
                m_flyTime = m_flyTime + Time.deltaTime;
                if (targetTran == null || particalTran == null || s_camera == null)
                {
                    if (particalTran != null)
                        GameObject.Destroy(particalTran.gameObject);
                    return;
                }
                // With the factor 1.5 the parameter reaches 1 after about 0.67 s of m_flyTime, and
                // Slerp clamps past that, so the particle stays at the target. Adding pos back
                // turns the relative arc into a world position.
                particalTran.position = Vector3.Slerp(startOffset, s_camera.ScreenToWorldPoint(new Vector3(targetpoint.x, targetpoint.y + height, targetpoint.z - 0.1f)), 1.5f * m_flyTime);
                particalTran.position += pos;
                m_lastPos = particalTran.position;
            });
            m_flyCount++;
        }

        Vector3 ConvertPosition(Vector3 a)
        {
            // Sends a world point through screen space and back with s_camera, giving the zero
            // vector when there is no camera.
            if (s_camera == null)
            {
                DebugTool.LogError("相机为空啦");
                return Vector3.zero;
            }
            Vector3 position = s_camera.WorldToScreenPoint(a);
            return s_camera.ScreenToWorldPoint(position);
        }

        Vector3 ConvertTransformPosition(Transform a)
        {
            if (s_camera == null)
            {
                return Vector3.zero;
            }
            // The same round trip for a transform's position; a itself is not checked for null.
            Vector3 position = s_camera.WorldToScreenPoint(a.position);
            return s_camera.ScreenToWorldPoint(position);
        }

        Vector2 ConvertTransformPosition2D(Transform a)
        {
            if (s_camera == null)
                return Vector2.zero;
            // The same round trip again, keeping only x and y.
            var t = s_camera.WorldToScreenPoint(a.position);
            var a2 = s_camera.ScreenToWorldPoint(t);
            return new Vector2(a2.x, a2.y);
        }
    }
}
