/*
 * Contracts the GUI controls implement: copy and loading options, nine-slice modes, linked-list
 * links, editor field drawing, sprite aggregation and mesh access, containers, scrolling and
 * camera binding. Sprite aggregation is handed the path, GUID and load delegates declared
 * alongside, so the interface never names an asset API itself. Controls notify each other through
 * these interfaces rather than concrete types.
 */
using System;
using UnityEngine;

/// <summary>
/// Flags combine with bitwise OR; All sets the low 16 bits, so it includes every defined flag and
/// any later ones up to 32768.
/// </summary>
[Flags]
public enum ControlCopyFlags
{
    Appearance = 1,
    Sound = 2,
    Text = 4,
    Data = 8,
    State = 16,
    Transitions = 32,
    Invocation = 64,
    Settings = 128,
    All = 65535,
}

public enum LoadingType
{
    None = 0,
    Awake = 1,
    Start = 2,
}

public enum Patch9
{
    None = 0,
    Default = 1,
    SeperateUV = 2,
    DefaultResize = 3,
    SeperateUVResize = 4,
}

/// <summary>
/// Items expose their own prev and next neighbours as properties of type T.
/// </summary>
public interface IEZLinkedListItem<T>
{
    T prev { get; set; }
    T next { get; set; }
}

public interface IGUIHelper
{
    System.Enum EnumField(string label, System.Enum selected);
    Color ColorField(string label, Color color);
    Vector3 Vector3Field(string label, Vector3 val);
    float FloatField(string label, float val);
    string TextField(string label, string val);
    UnityEngine.Object ObjectField(string label, Type type, UnityEngine.Object obj);
    bool BoolField(string label, bool val);
}

public interface IGUIScriptSelector
{
    MonoBehaviour DrawScriptSelection(MonoBehaviour script, ref string method);
}

public interface IRadioButton
{
    bool Value { get; set; }
    string name { get; set; }
}

public interface ISpriteAggregator
{
    /// <summary>
    /// Aggregate takes the lookup and load callbacks as arguments instead of calling an asset API
    /// directly.
    /// </summary>
    void Aggregate(PathFromGUIDDelegate guid2Path, LoadAssetDelegate load, GUIDFromPathDelegate path2Guid);
    Texture2D[] SourceTextures { get; }
    CSpriteFrame[] SpriteFrames { get; }
}

public interface ISpriteMesh
{
    SpriteRoot sprite { get; set; }
    Texture texture { get; }
    Material material { get; }
    Vector3[] vertices { get; }
    Vector2[] uvs { get; }
    void Init();
    void UpdateVerts();
    void UpdateUVs();
    void UpdateTexture();
    void UpdateColors(Color color);
    void Hide(bool tf);
    bool IsHidden();
}

public interface IUIContainer : IUIObject
{
    void AddChild(GameObject go);
    void RemoveChild(GameObject go);
    void AddSubject(GameObject go);
    void RemoveSubject(GameObject go);
}

public interface IUIScrollBase
{
    /// <summary>
    /// DragThreshold is read-only here; ListDragged and PointerReleased take POINTER_INFO by value,
    /// unlike EZInputDelegate, which passes it by ref.
    /// </summary>
    float DragThreshold { get; }
    void ListDragged(POINTER_INFO ptr);
    void PointerReleased(POINTER_INFO ptr);
    void ScrollWheel(float amt);
    void PositionItems();
    void DidSelect(IUIListObject item);
    void DidClick(IUIObject item);
}

public interface IUseCamera
{
    void SetCamera();
    void SetCamera(Camera c);
    Camera RenderCamera { get; set; }
}
