/*
 * Keeps one process-wide stack of visited level identifiers: Push on entering a scene, Pop or Peek
 * to go back. Peek returns "-1" on an empty stack, but Pop throws InvalidOperationException, so
 * check HasHistory first.
 */
using System.Collections.Generic;

public static class NavHistoryHelper
{
    static Stack<string> pathes = new Stack<string>();

    // 清空
    public static void ClearHistory()
    {
        pathes.Clear();
    }

    // 进入新场景调用
    public static void Push(string level)
    {
        pathes.Push(level);
    }
    public static int HistoryCount
    {
        get
        {
            return pathes.Count;
        }
    }

    // 返回上一个场景
    public static string Pop()
    {
        return pathes.Pop();
    }

    // 返回上一个场景
    public static string Peek()
    {
        if (pathes.Count == 0)
            return "-1";// default homepage

        return pathes.Peek();
    }

    // 是否还有历史记录
    public static bool HasHistory()
    {
        return pathes.Count > 0;
    }
}
