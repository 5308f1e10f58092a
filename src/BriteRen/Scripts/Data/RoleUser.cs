/*
 * Serializable user record holding an identity plus the level and room ids, with a validity check
 * and two copy methods.
 */
using System;

/// <summary>
/// 四角VR用户数据
/// </summary>
[Serializable]
public class RoleUser : IVo
{
    public string UserId;
    public string UserName;
    public string LevelName = string.Empty;
    public string LevelSN = string.Empty;
    public string RoomFirstSN = string.Empty;
    public string RoomSecondSN = string.Empty;

    public string GetLabel()
    {
        return this.UserName;
    }

    public UnityEngine.GameObject GetPrefab()
    {
        return null;
    }

    public string GetThumb()
    {
        return null;
    }

    public UnityEngine.Sprite GetThumbSprite()
    {
        return null;
    }

    public bool IsValid()
    {
        // Both the name and the id must be non-empty; either one missing makes the user invalid.
        return !string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(UserId);
    }

    public RoleUser Clone()
    {
        // Copies all six fields into a new instance.
        return new RoleUser { UserId = this.UserId, UserName = this.UserName, LevelName = this.LevelName, LevelSN = LevelSN, RoomFirstSN = this.RoomFirstSN, RoomSecondSN = this.RoomSecondSN };
    }

    public void CopyData(RoleUser user)
    {
        // Copies only the identity; this object's level and room fields are kept.
        this.UserId = user.UserId;
        this.UserName = user.UserName;
    }
}
