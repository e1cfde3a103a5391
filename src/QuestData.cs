/*
 * Serializable by Unity and .NET; stores a hash, a task state and an integer progress.
 */
using System;
using UnityEngine;

/// <summary>
/// 任务数据
/// </summary>
[Serializable]
public class QuestData
{
    public int Hash;
    public TaskState State;
    public int Progress;
}
