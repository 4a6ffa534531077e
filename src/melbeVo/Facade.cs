/*
 * Holds the callback delegates, an event object made of a type string and arguments, and
 * event-name constants, around one shared event hub. Listeners register under a type string, and
 * DispatchEvent looks up that type and calls each of its listeners with the same CEvent in the
 * order they were added.
 */
using System.Collections.Generic;

namespace melbeVo
{
    public delegate void CallFn();

    public delegate void CallFn<T>(T arg);

    /// <summary>
    /// 事件
    /// </summary>
    public class CEvent
    {
        public string type;
        public object[] data;

        /// <summary>
        /// With no extra arguments, params makes data an empty array, not null.
        /// </summary>
        public CEvent(string type, params object[] data)
        {
            this.type = type;
            this.data = data;
        }
    }

    /// <summary>
    /// 事件名
    /// </summary>
    public class EventsMgr
    {
        public const string Ex_SceneLobby_GameStart = "Ex_SceneLobby_GameStart";
        public const string Ex_unRegist = "Ex_unRegist";
    }

    /// <summary>
    /// Listeners by event type, called in the order added.
    /// </summary>
    public class Facade
    {
        public static Facade instance = new Facade();

        Dictionary<string, List<CallFn<CEvent>>> m_listeners = new Dictionary<string, List<CallFn<CEvent>>>();

        /// <summary>
        /// Duplicates are kept, so a listener added twice runs twice on each dispatch.
        /// </summary>
        public void AddEventListener(string type, CallFn<CEvent> listener)
        {
            List<CallFn<CEvent>> list;
            if (!m_listeners.TryGetValue(type, out list))
            {
                list = new List<CallFn<CEvent>>();
                m_listeners.Add(type, list);
            }
            list.Add(listener);
        }

        public void DispatchEvent(CEvent e)
        {
            List<CallFn<CEvent>> list;
            // A type with no listeners does nothing.
            if (!m_listeners.TryGetValue(e.type, out list))
            {
                return;
            }
            // 复制一份, 监听者可在回调中增删
            foreach (CallFn<CEvent> listener in list.ToArray())
            {
                listener(e);
            }
        }
    }
}
