/*
 * Static helpers for Unity UI work: build objects from prefabs, Resources paths or bare names and
 * attach components; load, cache and slice textures into sprites; play grid sprite sheets through
 * per-frame FrameAction callbacks; find root canvases by name; map world points to canvas space;
 * read mouse or first-touch state; raycast the pointer against a named canvas filtered by layer;
 * and swap scene lightmaps. Two static dictionaries are shared state: textures cached by path for
 * the process lifetime, and canvas GameObjects cached by name until CleanCanvasSign clears them.
 * The creation helpers follow one order: instantiate, shader pass, find or add the component,
 * parent, reset, optional AutoFit.
 */
using melbeVo;
using melbeVo.Utils;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using AssetBundles;
using System;

/************************************************
 * UGUI 相关的工具类集合
 * ********************************************/
public class UGUItools
{
    #region 资源路径

    public const string Path_prefabs = "";

    public const string Path_img = "";
    #endregion


    #region source
    /// <summary>
    /// 存储用到的贴图
    /// </summary>
    private static Dictionary<string, Texture2D> _uniqueTextures = new Dictionary<string, Texture2D>();
    #endregion

    #region TAB 常用脚本
    //根容器名
    public const string ROOT_CANVAS = "RootCanvas";
    /// <summary>
    /// Default canvas name that RayOverUI searches for when no canvas name is given.
    /// </summary>
    public const string CANVAS = "Canvas";
    //UGUI根容器
    public static Dictionary<string, GameObject> dicCanvas = new Dictionary<string, GameObject>();


    /// <summary>
    /// 创建Comp通过prefab
    /// </summary>
    /// <param name="prefabObj">Prefab object.</param>
    /// <param name="parent">Parent.</param>
    public static GameObject CreateCompByPrefab(GameObject prefabObj, GameObject parent = null, bool resetPosScale = true, bool autoFit = false)
    {


        // The clone has no parent yet. The reset below sets its local values, and the later
        // SetParent with worldPositionStays false keeps them, so the object ends up at the
        // parent's origin with scale one.
        var curObj = GameObject.Instantiate(prefabObj);
        if(curObj!=null)
        {
            ShaderTools.ForceShaderSpecifyObj(curObj);

        }
        if(resetPosScale == true)
        {
            curObj.transform.localScale = Vector3.one;
            curObj.transform.localPosition = Vector3.zero;
        }

        // AutoFit runs only on UI objects that have a RectTransform and are not themselves a
        // Canvas.
        if (autoFit && curObj.GetComponent<Canvas>() == null
           && curObj.GetComponent<RectTransform>() != null)
        {
            curObj.AutoFit();
        }
        if (parent != null)
        {
            // Passing false keeps the local position and scale set above through the reparenting.
            curObj.transform.SetParent(parent.transform, false);
        }

        return curObj;
    }

    /// <summary>
    /// Same steps as the GameObject overload, but the prefab comes from a Resources path, relative
    /// to a Resources folder and without extension. The 'as GameObject' cast gives null for a clone
    /// that is not a GameObject.
    /// </summary>
    public static GameObject CreateCompByPrefab(string prefabPath, GameObject parent = null, bool resetPosScale = true, bool autoFit = false)
    {
        GameObject curObj = GameObject.Instantiate(Resources.Load(prefabPath)) as GameObject;

        if(curObj!=null)
        {
            ShaderTools.ForceShaderSpecifyObj(curObj);
        }

        if (resetPosScale == true)
        {
            curObj.transform.localScale = Vector3.one;
            curObj.transform.localPosition = Vector3.zero;
        }
        if (autoFit && curObj.GetComponent<Canvas>() == null
            && curObj.GetComponent<RectTransform>() != null)
        {
            curObj.AutoFit();
        }
        if (parent != null)
        {
            curObj.transform.SetParent(parent.transform, false);
        }

        return curObj;
    }
    /// <summary>
    /// Gets the child.
    /// </summary>
    /// <returns>The child.</returns>
    /// <param name="parent">Parent.</param>
    /// <param name="path">Path.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T GetChild<T>(GameObject parent, string path)
    {
        // Find takes a slash-separated path relative to parent, such as "Panel/Title". The result
        // is whatever GetComponent<T> returns on that child.
        return (parent.transform.Find(path)).GetComponent<T>();
    }
    /// <summary>
    /// 创建comp通过prefab.
    /// </summary>
    /// <returns>The comp by prefab.</returns>
    /// <param name="prefabObj">Prefab object.</param>
    /// <param name="parent">Parent.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T createCompByPrefab<T>(GameObject PrefabObj, GameObject parent = null, bool resetPosScale = true, bool autoFit = false) where T : Behaviour
    {
        // The clone is placed at the world origin with identity rotation before any parenting.
        GameObject curObj = GameObject.Instantiate(PrefabObj, Vector3.zero, Quaternion.identity) as GameObject;


        if(curObj!=null)
        {
            ShaderTools.ForceShaderSpecifyObj(curObj);

        }

        // Returns a T already on the clone's root if there is one; otherwise a new T is added. The
        // caller always gets a component that lives on the root object.
        T _T = curObj.GetComponent<T>();

        if (_T == null)
        {
            _T = curObj.AddComponent<T>();
        }

        // Unity's implicit bool on GameObject is false for null and for destroyed objects, so both
        // skip parenting. The one-argument SetParent keeps the world position, which is why the
        // reset below must come after parenting: only then does the object land at the parent's
        // local origin.
        if (parent)
        {
            curObj.transform.SetParent(parent.transform);
        }

        if (resetPosScale == true)
        {
            curObj.transform.localScale = Vector3.one;
            curObj.transform.localPosition = Vector3.zero;
        }

        if (autoFit && curObj.GetComponent<Canvas>() == null
            && curObj.GetComponent<RectTransform>() != null)
        {
            curObj.AutoFit();
        }

        // Activates the clone, so a prefab saved inactive is visible once created.
        curObj.SetActive(true);
        return _T;
    }
    /// <summary> Adjust whether the IMage of button can check. </summary>
    public static void RaycastEnable(Transform tran, bool boo, string forceTrueTargetTransform = "")
    {
        // GetComponentsInChildren without an argument skips inactive objects, so Images under
        // inactive children keep their current raycastTarget.
        foreach (Image img in tran.GetComponentsInChildren<Image>())
        {
            img.raycastTarget = boo;
        }

        if (!string.IsNullOrEmpty(forceTrueTargetTransform))
        {
            // GameObject.Find looks up an active object by name or hierarchy path. Its Images are
            // forced on after the blanket pass, so with boo false this one subtree stays clickable
            // while the rest is disabled.
            Transform forceTran = GameObject.Find(forceTrueTargetTransform).transform;
            //强制开开启
            foreach (Image img in forceTran.GetComponentsInChildren<Image>())
            {
                img.raycastTarget = true;
            }
        }
    }
    /// <summary>
    /// 协程加载 ui素材 resources ui图片素材加载
    /// </summary>
    /// <returns>The asset by resources.</returns>
    /// <param name="texUrlPath">Tex URL path.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static void LoadAssetByAssetBundle<T>(string assetBundleName, string assetName, Action<T> callback) where T : UnityEngine.Object
    {
        // Only an empty asset name stops the call here, before any coroutine starts; the bundle
        // name is only used in the message.
        if(string.IsNullOrEmpty(assetName))
        {
            DebugTool.LogError("cant not load resource from asset bundle = "+ assetBundleName);
            return;
        }
        // Loading is asynchronous: the method returns at once and the lambda runs after the
        // coroutine finishes. The callback fires only for a non-null asset, and a missing asset
        // and a null callback both end in the not-found log.
        AssetBundleManager.StartCoroutine(AssetBundleManager.CoroutineLoadAsset(assetBundleName, assetName, typeof(T), (p) =>
        {
            var asset = p.GetAsset<T>();
            if(asset!=null && callback != null)
            {
                callback(asset);
                return;
            }
            DebugTool.LogError("LoadAssetByAssetBundle not found :" + assetName + "  in  asset bundle:" + assetBundleName);
        }), "");
    }
    /// <summary>
    /// 创建comp通过prefab名
    /// </summary>
    /// <returns>The comp by prefab.</returns>
    /// <param name="pathPrefabName">Path prefab name.</param>
    /// <param name="parent">Parent.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T createCompByPrefab<T>(string pathPrefabName, GameObject parent = null, bool resetPosScale = true, bool autoFit = false) where T : Behaviour
    {
        // A null path is turned into an empty string before Resources.Load. After this, the
        // component, parenting, reset and activation steps match the GameObject-based
        // createCompByPrefab<T>.
        GameObject curObj = GameObject.Instantiate(Resources.Load(pathPrefabName??""), Vector3.zero, Quaternion.identity) as GameObject;

        if(curObj!=null)
        {
            ShaderTools.ForceShaderSpecifyObj(curObj);
        }

        T _T = curObj.GetComponent<T>();

        if (_T == null)
        {
            _T = curObj.AddComponent<T>();
        }

        if (parent)
        {
            curObj.transform.SetParent(parent.transform);
        }

        if (resetPosScale == true)
        {
            curObj.transform.localScale = Vector3.one;
            curObj.transform.localPosition = Vector3.zero;
        }

        if (autoFit && curObj.GetComponent<Canvas>() == null
            && curObj.GetComponent<RectTransform>() != null)
        {
            curObj.AutoFit();
        }

        curObj.SetActive(true);
        return _T;
    }
    /// <summary>
    /// 创建comp通过名字
    /// </summary>
    /// <returns>The comp by name.</returns>
    /// <param name="objName">Object name.</param>
    /// <param name="parent">Parent.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T createCompByName<T>(string objName, GameObject parent = null, bool resetPosScale = true, bool autoFit = false) where T : Behaviour
    {
        // A new GameObject holds only a Transform, so GetComponent<T> finds nothing and T is
        // added. Adding a UI Graphic such as Image brings a RectTransform with it, which is what
        // lets the AutoFit check below pass for UI types.
        GameObject curObj = new GameObject(objName);

        T _T = curObj.GetComponent<T>();

        if (_T == null)
        {
            _T = curObj.AddComponent<T>();
        }

        if (parent)
        {
            curObj.transform.SetParent(parent.transform);

        }

        if (resetPosScale == true)
        {
            curObj.transform.localScale = Vector3.one;
            curObj.transform.localPosition = Vector3.zero;
        }

        if (autoFit && curObj.GetComponent<Canvas>() == null
            && curObj.GetComponent<RectTransform>() != null)
        {
            curObj.AutoFit();
        }


        // Activation is explicit, keeping the same final step as the other creation helpers.
        curObj.SetActive(true); return _T;
    }
    /// <summary>
    /// 创建Go in the container.
    /// </summary>
    /// <returns>The Go in the container.</returns>
    /// <param name="gameObjectName">Game object name.</param>
    /// <param name="parentObj">Parent object.</param>
    /// <param name="resetPosScale">If set to <c>true</c> reset position scale.</param>
    /// <param name="autoFit">If set to <c>true</c> auto fit.</param>
    public static GameObject createObjTo(string gameObjectName, GameObject parentObj = null, bool resetPosScale = true, bool autoFit = false)
    {
        // Created at the world origin with no parent. The one-argument SetParent keeps world
        // position, and the optional reset then moves it to the parent's local origin with scale
        // one.
        GameObject curObj = new GameObject(gameObjectName);

      
       
        if (parentObj != null)
        {
            curObj.transform.SetParent(parentObj.transform);

        }
        if (resetPosScale == true)
        {
            curObj.transform.localScale = Vector3.one;
            curObj.transform.localPosition = Vector3.zero;
        }

        if (autoFit && curObj.GetComponent<Canvas>() == null
            && curObj.GetComponent<RectTransform>() != null)
        {
            curObj.AutoFit();
        }

        return curObj;
    }
    /// <summary>
    /// 添加子对象
    /// </summary>
    /// <returns>The child.</returns>
    /// <param name="view">View.</param>
    /// <param name="parent">Parent.</param>
    public static IComponentBasic addChild(IComponentBasic view, GameObject parent)
    {
        // false keeps the view's local position, rotation and scale relative to the new parent.
        view.gameObject.transform.SetParent(parent.transform, false);
        return view;
    }
    /// <summary>
    /// Detachs all children.
    /// </summary>
    /// <returns>The all children.</returns>
    /// <param name="view">View.</param>
    public static IComponentBasic DetachAllChildren(IComponentBasic view)
    {
        // DetachChildren unparents every direct child to the scene root without destroying it. The
        // children keep their world positions.
        view.gameObject.transform.DetachChildren();
        return view;
    }

    /// <summary>
    /// 清理子对象
    /// </summary>
    /// <param name="comp">Comp.</param>
    public static IComponentBasic CleanChildren(IComponentBasic comp, string name = "")
    {
        if (comp == null)
        {
            return null;
        }
        // A null or empty name means every direct child is destroyed. Otherwise only children
        // whose name matches exactly, with case, are destroyed.
        bool delByName = !string.IsNullOrEmpty(name);
        Transform childTran = null;
        // GameObject.Destroy is deferred to the end of the frame, so childCount and the child
        // indices stay fixed during the loop and each child is visited once. Destroyed children
        // are still in the hierarchy until the frame ends.
        for (int i = 0, cnt = comp.transform.childCount; i < cnt; i++)
        {
            childTran = comp.transform.GetChild(i);
            if (childTran != null && childTran.gameObject != null)
            {
                if (!delByName || childTran.name.Equals(name))
                {
                    GameObject.Destroy(childTran.gameObject);
                    childTran = null;
                }
            }
        }
        return comp;
    }
    /// <summary>
    /// 清理子对象
    /// </summary>
    /// <param name="comp">Comp.</param>
    public static Transform CleanChildren(Transform tran, string name = "")
    {
        if (tran == null)
        {
            return null;
        }
        // Same rule as the IComponentBasic overload: null input returns null, and the same
        // transform comes back.
        bool delByName = !string.IsNullOrEmpty(name);
        Transform childTran = null;
        for (int i = 0, cnt = tran.childCount; i < cnt; i++)
        {
            childTran = tran.GetChild(i);
            if (childTran != null && childTran.gameObject != null)
            {
                if (!delByName || childTran.name.Equals(name))
                {
                    GameObject.Destroy(childTran.gameObject);
                    childTran = null;
                }
            }
        }
        return tran;
    }
    /// <summary>
    /// 添加组件至Object
    /// </summary>
    /// <returns>A comp to.</returns>
    /// <param name="curObj">Current object.</param>
    /// <param name="parent">Parent.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T addCompTo<T>(GameObject curObj, GameObject parent = null, bool resetPosScale = true, bool autoFit = false) where T : Behaviour
    {
        // Works on an existing object: reuses T if present, else adds it, then parents, resets,
        // optionally fits and activates, as the creation helpers do.
        T _T = curObj.GetComponent<T>();

        if (_T == null)
        {
            _T = curObj.AddComponent<T>();
        }

        if (parent)
        {
            curObj.transform.SetParent(parent.transform);
        }

        if (resetPosScale == true)
        {
            curObj.transform.localScale = Vector3.one;
            curObj.transform.localPosition = Vector3.zero;
        }

        if (autoFit && curObj.GetComponent<Canvas>() == null
            && curObj.GetComponent<RectTransform>() != null)
        {
            curObj.AutoFit();
        }

        curObj.SetActive(true); return _T;
    }

    //加载贴图
    public static T loadAssets<T>(string prefab_pathName) where T : UnityEngine.Object
    {
        // Synchronous typed load from Resources. A null path is passed on as an empty string.
        return Resources.Load<T>(prefab_pathName??"");
    }

    /// <summary>
    /// 加载贴图到图片
    /// </summary>
    /// <param name="texPath">texpath.</param>
    /// <param name="img">Img.</param>
    public static void loadSpriteToImg(string texPath, Image img)
    {

        if (img != null)
        {
            // The texture comes from the per-path cache, but a new Sprite covering the whole
            // texture with a centred pivot is built on every call. It goes to overrideSprite,
            // which the Image shows in place of its own sprite while set.
            Texture2D tex = loadUniqueTex(texPath);
            img.overrideSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

            img.transform.localScale = Vector3.one;
            // SetNativeSize sizes the RectTransform to the sprite's pixel size.
            img.SetNativeSize();
        }
    }
    /// <summary>
    /// 贴图转图片
    /// </summary>
    /// <returns>The sprite.</returns>
    /// <param name="tx">Tx.</param>
    /// <param name="img">Img.</param>
    /// <param name="rect">Rect.</param>
    public static Sprite addSprite(Texture2D tx, Image img, Rect rect)
    {

        // rect is in texture pixels with its origin at the bottom-left, so (0,0,64,32) takes the
        // bottom-left 64x32 block. Pivot (0,0) is that block's lower-left corner. Unlike
        // loadSpriteToImg, this writes sprite, not overrideSprite.
        img.sprite = Sprite.Create(tx, rect, new Vector2(0, 0));
        img.transform.localScale = Vector3.one;
        img.SetNativeSize();
        return img.sprite;
    }
    /// <summary>
    /// 贴图转图片
    /// </summary>
    /// <returns>The sprite.</returns>
    /// <param name="tx">Tx.</param>
    /// <param name="img">Img.</param>
    /// <param name="rect">Rect.</param>
    public static void addSprite(Sprite sprite, Image img, bool resetScale = false)
    {
        img.sprite = sprite;
        // Scale and size change only when asked. The per-frame calls from playSprite pass no flag,
        // so the animation leaves the image's size alone.
        if (resetScale==true)
        {
            img.transform.localScale = Vector3.one;
            img.SetNativeSize();
        }
       
    }

    /// <summary> Create a UGUI Canvas, fille it with CanvasScaler and graphicRaycaster.
    /// With default ogject position (0,0,0) ; localRotation (0,0,0),localScale (1,1,1). </summary>
    /// <returns> a new generated Canvas Object </returns>
    public static Canvas createRootCanvas(string canvasName = "")
    {
        // A null or empty name falls back to the same string as ROOT_CANVAS, so RootCanvasGo with
        // its default argument can find it.
        if (string.IsNullOrEmpty(canvasName)) { canvasName = "RootCanvas"; }
        // Built through createCompByName, so the canvas has no parent, is reset and is active.
        // CanvasScaler and GraphicRaycaster then go on the same object.
        Canvas _Canvas = createCompByName<Canvas>(canvasName);
        _Canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        addCompTo<CanvasScaler>(_Canvas.gameObject);
        addCompTo<GraphicRaycaster>(_Canvas.gameObject);

        return _Canvas;
    }
    /// <summary> Create a UGUI Canvas, fille it with CanvasScaler and graphicRaycaster.
    /// With default ogject position (0,0,0) ; localRotation (0,0,0),localScale (1,1,1). </summary>
    /// <returns> a new generated Canvas Object </returns>
    public static Canvas createRootCanvas(RenderMode rendermode, int orderInLayer, CanvasScaler.ScaleMode scaleMode, Vector2 size, CanvasScaler.ScreenMatchMode matchMode, float match = 0, float dynamicPixelsPerUnit = 100, float referencePerUnit = 100, string canvasName = "", float nearPlanWithInCamera = 0.4f)
    {
        if (string.IsNullOrEmpty(canvasName)) { canvasName = "RootCanvas"; }
        Canvas _Canvas = createCompByName<Canvas>(canvasName);
        _Canvas.renderMode = rendermode;
        // In both camera-based modes the main camera is attached and planeDistance comes from
        // nearPlanWithInCamera. Unity applies planeDistance only in ScreenSpaceCamera mode.
        if (_Canvas.renderMode == RenderMode.WorldSpace || _Canvas.renderMode == RenderMode.ScreenSpaceCamera)
        {
            _Canvas.worldCamera = Camera.main;
            _Canvas.planeDistance = nearPlanWithInCamera;
        }
        else if (_Canvas.renderMode == RenderMode.ScreenSpaceOverlay)
        {
            // ScreenSpaceOverlay does not use planeDistance; it is set to 100 regardless.
            _Canvas.planeDistance = 100;
        }
        // Among overlay canvases, a higher sortingOrder draws on top.
        _Canvas.sortingOrder = orderInLayer;
        CanvasScaler _CanvasScaler = addCompTo<CanvasScaler>(_Canvas.gameObject);
        _CanvasScaler.uiScaleMode = scaleMode;
        _CanvasScaler.referenceResolution = size;
        _CanvasScaler.screenMatchMode = matchMode;
        _CanvasScaler.matchWidthOrHeight = match;
        _CanvasScaler.referencePixelsPerUnit = referencePerUnit;
        // dynamicPixelsPerUnit is set only for WorldSpace, so other modes keep the scaler's own
        // value.
        if (_Canvas.renderMode == RenderMode.WorldSpace)
        {
            _CanvasScaler.dynamicPixelsPerUnit = dynamicPixelsPerUnit;

        }
        addCompTo<GraphicRaycaster>(_Canvas.gameObject);

        return _Canvas;
    }

    /// <summary> Create a UGUI EventSystem for manage the behavior of UI.
    /// With default ogject position (0,0,0) ; localRotation (0,0,0),localScale (1,1,1). </summary>
    /// <returns> a new created EventSystem </returns>
    public static EventSystem createRootEventSystem()
    {
        // An EventSystem needs an input module on the same object to turn pointer input into UI
        // events. addCompTo reuses a module that is already there instead of adding another.
        EventSystem _EventSystem = createCompByName<EventSystem>("EventSystem");
        addCompTo<StandaloneInputModule>(_EventSystem.gameObject);
        addCompTo<StandaloneInputModule>(_EventSystem.gameObject);
        return _EventSystem;
    }

    /// <summary> Create a UGUI Object with Image(texture), Button(event mosaic) and assign prefered RectTransform & sprite. </summary>
    /// <returns> a new generated Button Object </returns>
    public static Button createButtonByTex(string path, Vector3 pos, Rect size, GameObject parent = null, VoidDelegate callback = null)
    {
        // path serves twice: as the new object's name and as the Resources path of its texture.
        Image _Image = createCompByName<Image>(path, parent);
        _Image.preserveAspect = true; //lock image ratio
        Button _Button = addCompTo<Button>(_Image.gameObject);
        _Button.transition = Selectable.Transition.ColorTint;

        //拉载贴图和修改大小
        Texture2D tex = loadUniqueTex(path);
        // size is a pixel rect within the texture. addSprite sets the sprite with a lower-left
        // pivot and native size and returns it, so this assignment stores the same sprite again.
        _Image.sprite = addSprite(tex, _Image, size);
        // Set after parenting and sizing, so this is the button's final local position under
        // parent.
        _Button.transform.localPosition = pos;

        //添加事件
        UGUIEventListener.Get(_Button.gameObject, "UI", true, Enum_Key.Null).onClick += callback;

        return _Button;

    }
    /// <summary> Create a UGUI Object with Image(texture), Button(event mosaic) and assign prefered RectTransform & sprite. </summary>
    /// <returns> a new generated Button Object </returns>
    public static Button createButtonByPref(string path, Vector3 pos,  GameObject parent = null, VoidDelegate callback = null)
    {
        // The prefab's root gets an Image if it lacks one, and the listener below is attached to
        // that same object.
        Image _Image = createCompByPrefab<Image>(path, parent);

        // The returned listener is used as the button: its transition, local position and onDown
        // are set below. onDown is assigned, not added to, so any earlier handler is replaced.
        var un_btn = UGUIBtnListener.Get(_Image.gameObject, "UI", true);

        un_btn.transition = Selectable.Transition.ColorTint;

        un_btn.transform.localPosition = pos;

        //添加事件
        un_btn.onDown = callback;

        return un_btn;

    }

    /// <summary>
    /// rowCol is (columns, rows). fromToIndex is (first, last) index into the sorted frame list,
    /// with last 0 meaning the final frame. offset adds pixels to the texture width and height
    /// before they are divided into cells.
    /// </summary>
    public static void playSprite(string sourcePath, Image image, Vector2 rowCol, Vector2 fromToIndex, Vector2 offset,float frameSpeed = 1f, bool oneTime = false, CallBack callback = null)
    {

        // Each call cuts its own frames, so images that play at once keep their own.
        List<Sprite> _combSource_rowFirst = new List<Sprite>();  //合成序列图片
        int index = (int)fromToIndex.x;
        float frameTime = 1;
        int row = (int)rowCol.y;
        int col = (int)rowCol.x;

        var image_texture = loadUniqueTex(sourcePath);
        var i = 0;
        // Cells are numbered row by row from the texture's bottom, since sprite rects start
        // bottom-left, and within a row from the rightmost column leftward. Example: 2 rows by 3
        // columns name the bottom row's columns 2,1,0 as 0,1,2 and the top row's columns 2,1,0 as
        // 3,4,5.
        for (int _row = 0; _row < row; _row++)
        {
            for (int _col = col - 1; _col >= 0; _col--)
            {
                // Cell size uses integer division before the multiply. A 256x128 texture with zero
                // offset, 4 columns and 2 rows gives 64x64 cells, and cell (row 1, col 3) starts
                // at x 192, y 64. A 250-wide sheet with 4 columns gets 62-wide cells, and the
                // remainder is dropped.
                Rect t_rect = new Rect((image_texture.width + (int)offset.x) / col * _col, (image_texture.height + (int)offset.y) / row * _row,

                (image_texture.width + (int)offset.x) / col
                 , (image_texture.height + (int)offset.y) / row);

                Sprite t_sprite = Sprite.Create(image_texture, t_rect, new Vector2(0.0f, 0.0f));
                // The name carries the creation index so the sort below can order by it.
                t_sprite.name = i.ToString();
                _combSource_rowFirst.Add(t_sprite);
                DebugTool.LogYellow("row=" + _row + "  col=" + _col);
                i++;
            }
        }

        // Sorts in descending order: the comparer returns 1 when a is below b. For 2x3 the list
        // becomes 5,4,3,2,1,0, which is the top row left to right, then the bottom row left to
        // right, so list index 0 is the top-left cell.
        _combSource_rowFirst.Sort(new Comparison<Sprite>((Sprite a, Sprite b) =>
        {
            int va = int.Parse(a.name);
            int vb = int.Parse(b.name);
            if (va < vb)
            {
                return 1;
            }
            else if (va > vb)
            {
                return -1;
            }
            else
                return 0;

        }));

        DebugTool.Log(image.gameObject);
        // Registers a per-frame callback keyed by the image's GameObject name. stopSprite
        // unregisters by that same name.
        FrameAction.Register(image.name, () =>
        {
            DebugTool.Log("index=" + index + "  sprite=" + _combSource_rowFirst[index].name);
            // Every tick reassigns the current frame. index is read before it can advance, so it
            // must start within 0..Count-1.
            addSprite(_combSource_rowFirst[index], image);

            // frameTime starts at 1 and drains by deltaTime*frameSpeed, so each frame is held for
            // about 1/frameSpeed seconds. With frameSpeed 10, that is about 0.1 s per frame.
            frameTime -= Time.deltaTime * frameSpeed;
            if (frameTime < 0)
            {
                index++;
                frameTime = 1;
            }
            //最后一帧 若为0, ——>总序列帧数
            var lastFrameIndex = (int)fromToIndex.y;
            // 0 stands for the sheet's final frame, so fromToIndex (0,0) plays every cell. On a
            // 2x3 sheet the last index becomes 5.
            if (lastFrameIndex == 0)
            {
                lastFrameIndex = _combSource_rowFirst.Count - 1;
            }
            // The check runs after the frame was drawn and index advanced. Passing lastFrameIndex
            // resets index to the first frame in the same tick, so the index past the end is never
            // drawn as long as lastFrameIndex is below Count.
            if (index > lastFrameIndex)
            {
                //把函数放于此 第一时间执行
                if (callback != null)
                {
                    // The callback runs before the optional stop. When oneTime is false, it runs
                    // again at the end of each loop.
                    callback();
                }
                if (oneTime == true)
                {
                    // Stopping removes the per-frame callback but still resets index. The last
                    // frame drawn stays on the image.
                    stopSprite(image);
                }
                index = (int)fromToIndex.x;
            }

        });

    }
    /// <summary>
    /// Removes the callback that playSprite registered under this image's name. The sprite last set
    /// stays shown.
    /// </summary>
    public static void stopSprite(Image image)
    {
        FrameAction.UnRegister(image.name);
    }
    //播放序列帧--Texture2D
    public static void playSprite(Texture2D tex, Image image, Vector2 rowCol, Vector2 fromToIndex, Vector2 offset, float frameSpeed = 1f, bool oneTime = false, CallBack callback = null)
    {
        // The try covers only slicing, sorting and registration. The per-frame lambda runs later,
        // outside this call, so its exceptions are not caught here.
        try
        {
            List<Sprite> _combSource_rowFirst = new List<Sprite>();  //合成序列图片
            int index = (int)fromToIndex.x;
            float frameTime = 1;
            int row = (int)rowCol.y;
            int col = (int)rowCol.x;


            var i = 0;
            for (int _row = 0; _row < row; _row++)
            {
                for (int _col = col - 1; _col >= 0; _col--)
                {
                    // Same grid slicing and ordering as the path-based overload. Any exception
                    // during setup is logged instead of thrown.
                    Rect t_rect = new Rect((tex.width + (int)offset.x) / col * _col, (tex.height + (int)offset.y) / row * _row,

                        (tex.width + (int)offset.x) / col
                        , (tex.height + (int)offset.y) / row);

                    Sprite t_sprite = Sprite.Create(tex, t_rect, new Vector2(0.0f, 0.0f));
                    t_sprite.name = i.ToString();
                    _combSource_rowFirst.Add(t_sprite);
                    DebugTool.LogYellow("row=" + _row + "  col=" + _col);
                    i++;
                }
            }
            _combSource_rowFirst.Sort(new Comparison<Sprite>((Sprite a, Sprite b) =>
            {
                int va = int.Parse(a.name);
                int vb = int.Parse(b.name);
                if (va < vb)
                {
                    return 1;
                }
                else if (va > vb)
                {
                    return -1;
                }
                else
                    return 0;

            }));

            DebugTool.Log(image.gameObject);
            FrameAction.Register(image.name, () =>
            {
                DebugTool.Log(index);
                addSprite(_combSource_rowFirst[index], image);

                frameTime -= Time.deltaTime * frameSpeed;
                if (frameTime < 0)
                {
                    index++;
                    frameTime = 1;
                }
                //最后一帧 若为0, ——>总序列帧数
                var lastFrameIndex = (int)fromToIndex.y;
                if (lastFrameIndex == 0)
                {
                    lastFrameIndex = _combSource_rowFirst.Count - 1;
                }
                if (index > lastFrameIndex)
                {
                    //把函数放于此 第一时间执行
                    if (callback != null)
                    {
                        callback();
                    }
                    if (oneTime == true)
                    {
                        stopSprite(image);
                    }
                    index = (int)fromToIndex.x;
                }

            });
        }
        catch (Exception e)
        {
            DebugTool.LogError(e);
        }

    }

    /// <summary>
    /// 加载贴图---独立贴图
    /// </summary>
    /// <returns>The sprite image.</returns>
    /// <param name="texPath">Tex path.</param>
    public static Texture2D loadUniqueTex(string texPath)
    {
        // Caches by exact path string: the first request loads from Resources, and later ones
        // return the stored texture. A null result from a failed load is stored too, so that path
        // is not loaded again. Entries are never removed.
        if (!_uniqueTextures.ContainsKey(texPath))
        {
            DebugTool.LogWhite("贴图----> 加载----->" + texPath);
            _uniqueTextures[texPath] = loadAssets<Texture2D>(texPath);
        }
		return _uniqueTextures [texPath];

    }
    #endregion
    #region image container

    #endregion

    #region 清理Canvas 标识
    /// <summary>
    /// Cleans the canvas sign.
    /// </summary>
    public static void CleanCanvasSign()
    {
        // Only forgets cached references; the canvases themselves are not destroyed. Entries whose
        // canvases were destroyed, for example by loading a scene, stay in the cache until this is
        // called.
        dicCanvas.Clear();
    }
    #endregion

    #region 
    /// <summary>
    /// Gets the root go.
    /// </summary>
    /// <value>The root go.</value>
    public static GameObject RootCanvasGo(string rootcanvas = ROOT_CANVAS)
    {
        // The first lookup per name uses GameObject.Find, which sees only active objects. A hit is
        // cached, so later calls skip the search. A miss is not cached and logs an error on every
        // call.
        if (!dicCanvas.ContainsKey(rootcanvas))
        {
            if (GameObject.Find(rootcanvas) != null)
            {
                dicCanvas[rootcanvas] = GameObject.Find(rootcanvas);
            }
            else
            {
                DebugTool.LogError(string.Format("UGUItool: RootCanvasGo not found {0} ", rootcanvas));
                return null;
            }
        }

        return dicCanvas[rootcanvas];
    }

    // up down mid
    public static GameObject RootCanvasGo_UP
    {
        get
        {
            // Each of these properties searches by name for a direct child of the root canvas on
            // every read. This search is not cached.
            return RootCanvasGo(ROOT_CANVAS).transform.Find("upCanvas").gameObject;
        }
    }
    public static GameObject RootCanvasGo_DOWN
    {
        get
        {
            return RootCanvasGo(ROOT_CANVAS).transform.Find("downCanvas").gameObject;
        }
    }
    public static GameObject RootCanvasGo_MID
    {
        get
        {
            return RootCanvasGo(ROOT_CANVAS).transform.Find("midCanvas").gameObject;
        }
    }

    /// <summary>
    /// Gets the root canvas.
    /// </summary>
    /// <value>The root canvas.</value>
    public static Canvas RootCanvas(string rootcanvas = ROOT_CANVAS)
    {
        if (!dicCanvas.ContainsKey(rootcanvas))
        {
            if (GameObject.Find(rootcanvas) != null)
            {
                dicCanvas[rootcanvas] = GameObject.Find(rootcanvas);
            }
            else
            {
                DebugTool.LogError(string.Format("UGUItool: RootCanvas not found {0} ", rootcanvas));

                return null;
            }
        }

        // Shares the dictionary with RootCanvasGo, so either call fills the cache for the other.
        return dicCanvas[rootcanvas].GetComponent<Canvas>();
    }

    /// <summary>
    /// Gets the child component.
    /// </summary>
    /// <returns>The child component.</returns>
    /// <param name="parent">Parent.</param>
    /// <param name="childpath">Childpath.Dote Path </param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T GetChildComponent<T>(GameObject parent, string childpath)
    {
        // childpath is slash-separated and relative to parent, as in GetChild.
        return (parent.transform.Find(childpath).GetComponent<T>());
    }
    #endregion

    #region 界面坐标

    /// <summary>
    /// 世界坐标转2D界面坐标
    /// </summary>
    /// <returns>The to2 dposition.</returns>
    /// <param name="canvasRect">Canvas rect.</param>
    /// <param name="camera">Camera.</param>
    /// <param name="threeDpos">Three dpos.</param>
    public static Vector2 WorldPos_To_CanvasPos(RectTransform canvasRect, Camera camera, Vector3 threeDpos)
    {

        // Viewport coordinates run 0..1 from the camera's bottom-left. Scaling by sizeDelta and
        // subtracting size times pivot gives a position relative to the canvas pivot. Example: a
        // 1920x1080 canvas with pivot (0.5,0.5) and viewport (0.75,0.5) gives (1440,540) minus
        // (960,540), which is (480,0). The Vector2 conversion drops depth.
        Vector2 viewport_point = camera.WorldToViewportPoint(threeDpos);
        Vector2 canvasPos = new Vector2(viewport_point.x * canvasRect.sizeDelta.x, viewport_point.y * canvasRect.sizeDelta.y);

        canvasPos.x = canvasPos.x - canvasRect.sizeDelta.x * canvasRect.pivot.x;
        canvasPos.y = canvasPos.y - canvasRect.sizeDelta.y * canvasRect.pivot.y;

        return canvasPos;
    }

    /// <summary>
    /// 鼠标按下
    /// </summary>
    /// <returns><c>true</c>, if touch begin was tested, <c>false</c> otherwise.</returns>
    public static bool TouchBegin()
    {
        // The mouse is checked first. For touch input, only the first touch, at index 0, is
        // examined.
        if (Input.GetMouseButtonDown(0))
        {
            return true;
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 鼠标抬起
    /// </summary>
    /// <returns><c>true</c>, if touch end was tested, <c>false</c> otherwise.</returns>
    public static bool TouchEnd()
    {
        // Same pattern as TouchBegin: a released mouse button or the first touch entering its
        // Ended phase.
        if (Input.GetMouseButtonUp(0))
        {
            return true;
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// 鼠标按下时 
    /// </summary>
    /// <returns><c>true</c>, if touch ing was tested, <c>false</c> otherwise.</returns>
    public static bool TouchIng()
    {
        // Reports a continuing press, not its start: true on every frame the left button is down.
        if (Input.GetMouseButton(0))
        {
            return true;
        }

        if (Input.touchCount > 0)
        {
            // A finger held still is in the Stationary phase, and counts as held like the mouse button.
            if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
                return true;
            }
        }

        return false;
    }

    static int _layerMask = LayerMask.GetMask(new string[] { "RayLayer" });

    /// <summary>
    /// 从指定Canvas中获取 pointID public  layerMask = 0 rayover
    /// </summary>
    /// <param name="pointID">Point ID.</param>
    /// <param name="canvasName">Canvas name.</param>
    public static bool RayOverUI(int pointID = 0, string CanvasName = CANVAS, params string[] specifyLayer)
    {
        // Given layers hold for this call alone; without them the default mask is used.
        int layerMask = _layerMask;
        if (specifyLayer.Length > 0)
        {
            layerMask = LayerMask.GetMask(specifyLayer);
        }

        PointerEventData PointerData = new PointerEventData(EventSystem.current);
        // On mobile with no touch, the position keeps PointerEventData's default of (0,0), so the
        // raycast still runs from the screen's bottom-left corner. pointID must be below
        // Input.touchCount.
        if (Application.isMobilePlatform)
        {
            if (Input.touchCount > 0)
            {
                if (PointerData != null)
                {
                    PointerData.position = new Vector2(Input.GetTouch(pointID).position.x, Input.GetTouch(pointID).position.y);
                }
            }
        }
        else
        {
            if (PointerData != null)
            {
                PointerData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            }
        }

        List<RaycastResult> _List_Canvas = new List<RaycastResult>();
        GameObject _Object_Canvas = null;
        // The canvas is found by name with GameObject.Find on every call and is not cached in
        // dicCanvas. A missing canvas or a missing GraphicRaycaster returns false.
        _Object_Canvas = GameObject.Find(CanvasName);

        if (_Object_Canvas == null)
        {
            return false;
        }


        GraphicRaycaster _CanvasGraphicRaycaster = _Object_Canvas.GetComponent<GraphicRaycaster>();


        if (_CanvasGraphicRaycaster == null)
        {
            return false;
        }
        // Fills the list with Graphics under the pointer on this canvas only, and only those with
        // raycastTarget on.
        _CanvasGraphicRaycaster.Raycast(PointerData, _List_Canvas);
        // A hit counts when its layer bit is already in the mask, because OR-ing it in leaves the
        // mask unchanged; the shift binds before the OR. Example: mask 0b1000 (layer 3) with a hit
        // on layer 3 gives 0b1000, which is equal, so true. A hit on layer 5 gives 0b101000, which
        // is not equal, so it is skipped. With a mask of 0 nothing matches.
        for (int i = 0; i < _List_Canvas.Count; i++)
        {
            //找出指定layer
            if (layerMask == (layerMask | 1 << _List_Canvas[i].gameObject.layer))
            {
                return true;
            }
        }
        return false;
    }

    public static bool RayOverUI(params string[] canvasNames)
    {
        // With no names, the default canvas is tested with pointer 0.
        if (canvasNames == null || canvasNames.Length == 0)
        {
            return RayOverUI(0, CANVAS);

        }
        for (int i = 0; i < canvasNames.Length; i++)
        {
            // Each canvas is tested with pointer 0 and the default mask. The loop stops at the
            // first hit.
            if (RayOverUI(0, canvasNames[i]))
                return true;
        }

        return false;
    }
    #endregion

    #region 天空

    /// <summary>
    /// 更换天空盒
    /// </summary>
    /// <param name="lightmapAsset">Lightmap asset.</param>
    /// <param name="lightmapIndex">Lightmap index.</param>
    public static void swapSky(LightMapAssets lightmapAsset,int lightmapIndex)
    {
        // LightmapSettings.lightmaps hands back an array copy, so changes apply only when the
        // array is assigned back below.
        LightmapData[] lightmaps = LightmapSettings.lightmaps;
        // The new entry sets only lightmapFar; the other textures slot 0 held are not carried
        // over.
        LightmapData data=new LightmapData();
        var farTex = lightmapAsset.lightmapFar[lightmapIndex];
        DebugTool.LogYellow(farTex);
        data.lightmapFar = farTex;
        // Only slot 0 is replaced. lightmapIndex picks which far texture from the asset goes
        // there.
        lightmaps[0] = data;
        LightmapSettings.lightmaps = lightmaps; 

    }

    public static void swapSky(Texture2D[] newSky)
    {
        LightmapData[] lightmaps = LightmapSettings.lightmaps;//获取当前场景的LightMap数组  

        // newSky is indexed by the scene's lightmap count, so it needs at least that many entries;
        // extra entries are ignored. Every slot gets a new entry holding only the far texture.
        for (int i = 0; i < lightmaps.Length; i++)//循环这个数组  
        {
            LightmapData data = new LightmapData();//然后一个个加进去  
            data.lightmapFar = newSky[i];
            lightmaps[i] = data;
            data = null;
        }
        LightmapSettings.lightmaps = lightmaps;//参数回去吧
    }
    #endregion
}
