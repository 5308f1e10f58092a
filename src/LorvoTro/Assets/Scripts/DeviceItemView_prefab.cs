/*
 * Holds the data a placeable device prefab carries: its menu entry, extra colliders, plugs, an
 * optional external link target, a door and a pole rig. When the prefab is a pole, its Update
 * drives the HoldPole every frame so the antenna and two arm joints follow the current pitch and
 * yaw.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeviceItemView_prefab : MonoBehaviour {
    public DeviceItemData data;
    public List<BoxCollider> otherCols;
    public List<PlugView> pvs;
    [Space(12)]
    public GameObject externLinkTarget; 
    public bool isGPS;
    public bool isPole;
    public HoldPole pole;
    [Space(12)]
    public CabinetDoor door;

    void Start() {

    }

    void Update() {
        if (isPole) {
            pole.Update();
        }
    }
}

/// <summary>
/// 设备菜单数据克隆
/// </summary>
[System.Serializable]
public class DeviceItemData : IVo {
    public string title;
    public string DeviceType;//设备类型 用途
    public string childKeyWord;
    public GameObject prefab;
    public Sprite thumb;
    public ComType type;
    /// <summary>
    /// 设备分系列 --->需要主动修改枚举
    /// </summary>
    [Tooltip("设备系列、接口单元系列、托盘系列")]
    public ComCategory category;
    public List<BuildItemType> buildTypes;//建设类型
    public bool cabinetNeedSnap;
    public string descrFile;

    public string GetLabel() {
        return title;
    }

    public GameObject GetPrefab() {
        return prefab;
    }

    public string GetThumb() {
        // Always returns an empty string; the thumbnail is supplied as a Sprite through
        // GetThumbSprite instead.
        return string.Empty;
    }

    public Sprite GetThumbSprite() {
        return thumb;
    }
}
[System.Serializable]
public class HoldPole {
    public Transform antenna;
    /// <summary>
    /// 角度调节
    /// </summary>
    [Range(0, 35)]
    public float pitch;
    [Range(0, 360)]
    public float yaw;
    [Space(12)]
    public Transform secondP;
    [Space(12)]
    public Transform thirdP;
    /// <summary>
    /// 功率
    /// </summary>
    [Tooltip("功率")]
    [Range(0, 500)]
    public float power = 1;
    public float secondPitchFrom = -50;
    public float secondPitchTo = 32;
    public float thirdPitchFrom = 70;
    public float thirdPitchTo = -60;

    public void Update() {
        antenna.localEulerAngles = new Vector3(pitch, yaw + 180, 0);
        // Pitch is mapped onto 0..1 over its 35-degree range, and both joints are interpolated
        // between their from and to angles. At pitch 17.5, per is 0.5, so secondP gets -50 + 82 *
        // 0.5 = -9 and thirdP gets 70 - 130 * 0.5 = 5.
        float per = pitch / 35.0f;
        float eulerY1 = secondPitchFrom + (secondPitchTo - secondPitchFrom) * per;
        float eulerY2 = thirdPitchFrom + (thirdPitchTo - thirdPitchFrom) * per;
        secondP.localEulerAngles = new Vector3(eulerY1, 0, 0);
        thirdP.localEulerAngles = new Vector3(eulerY2, 0, 0);
    }

    public void SetDatas(AttachData ad) {
        yaw = ad.yaw;
        SetPolePitch(ad.pitch);
        power = ad.power;
    }

    public void SetPolePitch(float value) {
        // SetDatas routes pitch through this clamp; the Range attribute only limits edits made in
        // the inspector.
        this.pitch = Mathf.Clamp(value, 0, 35);
    }
}
