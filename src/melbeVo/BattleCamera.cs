/*
 * Each frame eases a camera's yaw, pitch, follow point and offsets toward set targets, then
 * positions it behind and above the eased point.
 */
using UnityEngine;
using LitJson;

namespace melbeVo
{
    public class BattleCamera : ViewBasic
    {
        [SerializeField]
        private Vector3 targetPos;
        private Vector3 transPos;

        public float deltaX = -180f;
        public float deltaY = 13f;

        public float backoffset = 1.8f;
        public float upoffset = 0.5f;
        private float backOffsetLeap;
        private float upOffsetLeap;


        public float speed = 5f;

        private float curx;
        private float cury;

        protected override void GameStart()
        {
        }

        public void setTargetPos(Vector3 pos)
        {
            targetPos = pos;

        }

        protected override void GameUpdate()
        {
            // Lerp by Time.deltaTime * speed closes a frame-dependent fraction of the gap: at
            // speed 5 and 0.02 s, 10% per frame; t above 1 clamps to the target.
            curx = Mathf.Lerp(curx, deltaX, Time.deltaTime * speed);
            cury = Mathf.Lerp(cury, deltaY, Time.deltaTime * speed);

            var angle = Quaternion.Euler(cury, curx, 0);
            transform.localRotation = angle;

            transPos = Vector3.Lerp(transPos, targetPos, Time.deltaTime * speed);
            backOffsetLeap = Mathf.Lerp(backOffsetLeap, backoffset, Time.deltaTime * speed);
            upOffsetLeap = Mathf.Lerp(upOffsetLeap, upoffset, Time.deltaTime * speed);
            // Rotating Vector3.back by angle places the camera backOffsetLeap units behind the
            // view direction from transPos, raised by upOffsetLeap.
            transform.position = angle * Vector3.back * backOffsetLeap + transPos + Vector3.up * upOffsetLeap;
        }
        protected override void GameAwake()
        {
        }
        protected override void GameOnDestroy()
        {
        }
    }
}
