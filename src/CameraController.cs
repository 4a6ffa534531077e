using UnityEngine;

/// <summary>
/// Parameterless callback used for event notification.
/// </summary>
public delegate void CallBack();

/// <summary>
/// Bundle events.
/// </summary>
public enum Enum_BundleEvent
{
    //enum bundling download
    BundlerDownloading,
    //enum bundling path
    BundlerPath
}

/// <summary>
/// camera state.
/// </summary>
public enum CameraState
{
    FollowCamera,
    FreedomCamera,
    /// <summary>
    /// The camera stays where it is.
    /// </summary>
    FixedCamera, //摄像头固定状态
}
