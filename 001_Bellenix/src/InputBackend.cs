using System;
using UnityEngine;

/// <summary>
/// 입력 전달 백엔드. 포인터 호출은 이번 프레임 분량을 모으고, Tick 이 한 번에 보낸다.
/// normalized 는 소스 영역 비율(0..1, Unity 방향: y 0 이 아래).
/// </summary>
public abstract class InputBackend : IDisposable
{
    public abstract void PointerDown(int id, Vector2 normalized);
    public abstract void PointerMove(int id, Vector2 normalized, bool held);
    public abstract void PointerUp(int id, Vector2 normalized);
    public abstract void Tick();
    public abstract void Dispose();
}
