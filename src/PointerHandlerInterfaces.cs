/*
 * Handler interfaces for middle and right pointer click, down and up events, each with one method
 * taking the PointerEventData.
 */
using UnityEngine.EventSystems;

/// <summary>
/// Extending IEventSystemHandler lets ExecuteEvents target components that implement these
/// interfaces, as with Unity's built-in pointer handlers.
/// </summary>
public interface IMiddlePointerClickHandler : IEventSystemHandler
{
    void OnMiddlePointerClick(PointerEventData data);
}

public interface IMiddlePointerDownHandler : IEventSystemHandler
{
    void OnMiddlePointerDown(PointerEventData data);
}

public interface IMiddlePointerUpHandler : IEventSystemHandler
{
    void OnMiddlePointerUp(PointerEventData data);
}

public interface IRightPointerClickHandler : IEventSystemHandler
{
    void OnRightPointerClick(PointerEventData data);
}

public interface IRightPointerDownHandler : IEventSystemHandler
{
    void OnRightPointerDown(PointerEventData data);
}

public interface IRightPointerUpHandler : IEventSystemHandler
{
    void OnRightPointerUp(PointerEventData data);
}
