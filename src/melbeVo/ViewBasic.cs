/*
 * Forwards Unity's Awake, Start, Update and OnDestroy messages to abstract Game* methods that each
 * view implements. SceneBasic fills GameStart and GameUpdate with empty bodies, so a scene
 * subclass only has to write GameAwake and GameOnDestroy.
 */
using UnityEngine;

namespace melbeVo
{
    /// <summary>
    /// 组件基础接口
    /// </summary>
    public interface IComponentBasic
    {
        /// <summary>
        /// MonoBehaviour already has these two properties, so ViewBasic meets the interface without
        /// declaring members of its own.
        /// </summary>
        GameObject gameObject { get; }
        Transform transform { get; }
    }

    /// <summary>
    /// Unity's messages call the Game* methods.
    /// </summary>
    public abstract class ViewBasic : MonoBehaviour, IComponentBasic
    {
        /// <summary>
        /// Read once, when the component object is constructed, before Awake runs.
        /// </summary>
        protected Facade facade = Facade.instance;

        void Awake()
        {
            GameAwake();
        }

        void Start()
        {
            GameStart();
        }

        void Update()
        {
            GameUpdate();
        }

        void OnDestroy()
        {
            GameOnDestroy();
        }

        protected abstract void GameAwake();
        protected abstract void GameStart();
        protected abstract void GameUpdate();
        protected abstract void GameOnDestroy();

        /// <summary>
        /// A view that takes data overrides it.
        /// </summary>
        public virtual void InitData(IData data)
        {
        }
    }

    /// <summary>
    /// 场景基类
    /// </summary>
    public abstract class SceneBasic : ViewBasic
    {
        protected override void GameStart()
        {
        }

        protected override void GameUpdate()
        {
        }
    }
}
