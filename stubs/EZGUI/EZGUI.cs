// Stand-in for the EZ GUI package (global namespace), a small working replacement: panels show and
// hide their objects, sliders call their delegate on a change, texts and sprites keep what they are
// given. Nothing is drawn.
using System;
using UnityEngine;

public interface IUIObject { }

public class UIPanel : MonoBehaviour {
    /// <summary>
    /// Shows the panel's object and everything in it.
    /// </summary>
    public void BringIn() => Show(transform, true);

    public void Dismiss() => Show(transform, false);

    static void Show(Transform t, bool shown) {
        foreach (Transform child in t) Show(child, shown);
        t.gameObject.SetActive(shown);
    }
}

public class UISlider : MonoBehaviour, IUIObject {
    float value;
    Action<IUIObject> changed;

    public float Value {
        get => value;
        set {
            this.value = value;
            changed?.Invoke(this);
        }
    }

    public void SetValueChangedDelegate(Action<IUIObject> del) => changed = del;
}

public class SpriteText : MonoBehaviour {
    public string Text;
}

public class SpriteAnimation {
    public string name;
}

public class PackedSprite : MonoBehaviour {
    public float width;
    public string[] animations = { };
    public float framerate;
    string playing;

    public void PlayAnim(string name) => playing = name;
    public SpriteAnimation GetCurAnim() => GetAnim(playing);

    /// <summary>
    /// Null for a name that the sprite does not have.
    /// </summary>
    public SpriteAnimation GetAnim(string name) => Array.IndexOf(animations, name) < 0 ? null : new SpriteAnimation { name = name };

    public void SetFramerate(float fps) => framerate = fps;
}
