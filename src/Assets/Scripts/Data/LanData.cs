/*
 * One cable link between two corner ports, optionally routed through two middle ports.
 * UpdateMetaData captures clones of the corner metadata held by VRController, and Fill copies
 * another LanData the same way. Both set isExternalLan to true when the two corners have different
 * scene ids. ContainsCorner tests whether a plug view is one of this link's ends in the current
 * room. IsInWorldMap and IsInArea test whether either end lies in a given map or area.
 */
using System;

[Serializable]
public class LanData
{
    /// <summary>
    /// 用戶ID
    /// </summary>
    public string userId;
    /// <summary>
    /// 流水號
    /// </summary>
    public string sNumber;
    /// <summary>
    /// 線纜類型
    /// </summary>
    public LanType lanType;
    /// <summary>
    /// 角落端口1
    /// </summary>
    public string c1Number;
    /// <summary>
    /// 角落端口2
    /// </summary>
    public string c2Number;
    /// <summary>
    /// 是否跨場景（跨機房）
    /// </summary>
    public bool isExternalLan;

    /// <summary>
    /// 角落端口數據
    /// </summary>
    public LanCornerMetaData c1Meta;
    /// <summary>
    /// 角落端口數據
    /// </summary>
    public LanCornerMetaData c2Meta;

    /// <summary>
    /// C1中间端口数据
    /// </summary>
    public LanMiddleCornerMetaData c1M_Meta;
    /// <summary>
    /// C2中间端口数据
    /// </summary>
    public LanMiddleCornerMetaData c2M_Meta;

    /// <summary>
    /// Both middle metas must exist and carry non-empty serials; a single middle corner counts as
    /// none.
    /// </summary>
    public bool HasMiddleCorners()
    {
        return c1M_Meta != null && c2M_Meta != null &&
            !string.IsNullOrEmpty(c1M_Meta.sNumber) &&
            !string.IsNullOrEmpty(c2M_Meta.sNumber);
    }

    /// <summary>
    /// VRController.Instance must already hold both corner metas. The middle metas are overwritten
    /// only when VRController reports middle corners; otherwise any earlier middle values stay as
    /// they were.
    /// </summary>
    public void UpdateMetaData()
    {
        c1Meta = VRController.Instance.lanC1MetaData.Clone();
        c2Meta = VRController.Instance.lanC2MetaData.Clone();
        isExternalLan = c1Meta.sceneId != c2Meta.sceneId;

        if (VRController.Instance.HasMiddleCorners())
        {
            c1M_Meta = VRController.Instance.lanC1M_MetaData.Clone();
            c2M_Meta = VRController.Instance.lanC2M_MetaData.Clone();
        }
    }
    /// <summary>
    /// lan.c1Meta and lan.c2Meta must be non-null, since they are cloned without a check.
    /// isExternalLan is then recomputed from the cloned metas, so the copied flag is replaced. If
    /// the source has no middle corners, this object keeps its own middle metas.
    /// </summary>
    public void Fill(LanData lan)
    {
        userId = lan.userId;
        sNumber = lan.sNumber;
        lanType = lan.lanType;
        c1Number = lan.c1Number;
        c2Number = lan.c2Number;
        isExternalLan = lan.isExternalLan;
        c1Meta = lan.c1Meta.Clone();
        c2Meta = lan.c2Meta.Clone();
        isExternalLan = c1Meta.sceneId != c2Meta.sceneId;

        if (lan.HasMiddleCorners())
        {
            c1M_Meta = lan.c1M_Meta.Clone();
            c2M_Meta = lan.c2M_Meta.Clone();
        }
    }

    public void GenerateSN()
    {
        // A new random GUID string replaces any earlier serial.
        sNumber = Guid.NewGuid().ToString();
    }

    /// <summary>
    /// The current scene is RoomSecondSN when it is non-empty, otherwise RoomFirstSN. An end
    /// matches only when both the plug's serial and the scene id agree. For example, with an empty
    /// RoomSecondSN and a plug serial equal to c1Number, the plug matches only if c1Meta.sceneId
    /// equals RoomFirstSN.
    /// </summary>
    public bool ContainsCorner(PlugView pv)
    {
        string roomFirstSN = VRController.RoomFirstSN;
        string roomSecondSN = VRController.RoomSecondSN;
        string currSceneId = string.IsNullOrEmpty(roomSecondSN) ? roomFirstSN : roomSecondSN;
        string value = pv.data.sNumber;
        bool isCorner = (value == c1Number && currSceneId == c1Meta.sceneId) ||
            (value == c2Number && currSceneId == c2Meta.sceneId);

        // With middle corners, a serial match against any of the four metas is enough, and the
        // scene is not checked.
        if (HasMiddleCorners())
        {
            isCorner = isCorner ||
                (value == c1M_Meta.sNumber || value == c2M_Meta.sNumber || value == c1Meta.sNumber || value == c2Meta.sNumber);
        }

        return isCorner;
    }

    /// <summary>
    /// 是否在世界地圖裡
    /// </summary>
    /// <param name="targetId"></param>
    /// <returns></returns>
    public bool IsInWorldMap(string targetId)
    {
        bool isInWorldMap = false;
        // A match on either end is enough; both corner metas must be non-null.
        isInWorldMap = c1Meta.WorldMapSN == targetId || c2Meta.WorldMapSN == targetId;

        return isInWorldMap;
    }

    /// <summary>
    /// 是否在這個區域
    /// </summary>
    /// <param name="targetId"></param>
    /// <returns></returns>
    public bool IsInArea(string targetId)
    {
        bool isInArea = false;
        isInArea = c1Meta.AreaMapSN == targetId || c2Meta.AreaMapSN == targetId;

        return isInArea;
    }
}
