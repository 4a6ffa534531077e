/*
 * Base for table rows: a string id plus an overridable initialization hook.
 */
using UnityEngine;

public abstract class DbBaseData  {
    public virtual string id { get; set; }
    public virtual void InitData() {
    }
}
