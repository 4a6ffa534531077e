/*
 * A view that only dispatches Ex_SceneLobby_GameStart through the facade when its GameStart runs.
 */
using UnityEngine;
using melbeVo;

public class SceneAlive : ViewBasic
{
    #region 底层通用方法
    protected override void GameAwake()
    {
    }

    protected override void GameOnDestroy()
    {
    }

    protected override void GameStart()
    {
        facade.DispatchEvent(new CEvent(EventsMgr.Ex_SceneLobby_GameStart));
    }

    protected override void GameUpdate()
    {
    }

    #endregion
}
