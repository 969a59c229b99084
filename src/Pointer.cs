/*
 * A marker whose sprites share one color and whose rotation and position are re-applied every
 * frame from stored offsets, optionally turning to face the player's head. The setters return the
 * instance so calls can be chained, and DestroyStream emits when the object is destroyed.
 */
using System;
using BELVONO.Input;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class Pointer : MonoBehaviour
{
    [SerializeField] private Image[] pointerSprites;

    private Vector3 rotation;
    private Vector3 offset;

    private Vector3 spawnPoint;

    private Subject<Unit> destroySubject = new Subject<Unit>();
    public IObservable<Unit> DestroyStream => destroySubject.AsObservable();

    private bool lookAtPlayer;
    private bool ignoreAxisX;
    private bool ignoreAxisY;
    private bool ignoreAxisZ;

    public Pointer SetColor(Color color)
    {
        foreach (Image sprite in pointerSprites)
        {
            sprite.color = color;
        }

        return this;    
    }

    public Pointer SetRotationOffset(Vector3 rotation, bool lookAtPlayer = false, bool ignoreAxisX = false, bool ignoreAxisY = false, bool ignoreAxisZ = false)
    {
        this.rotation = rotation;
        this.lookAtPlayer = lookAtPlayer;
        this.ignoreAxisX = ignoreAxisX;
        this.ignoreAxisY = ignoreAxisY;
        this.ignoreAxisZ = ignoreAxisZ;

        return this;
    }

    public Pointer SetPositionOffset(Vector3 offset)
    {
        // Captures the current local position as the base that Update restores each frame, so the
        // offset never accumulates. Until this is called, spawnPoint stays zero and Update places
        // the pointer at its parent's origin.
        spawnPoint = transform.localPosition;
        this.offset = offset;

        return this;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }

    void Update()
    {
        if (lookAtPlayer)
        { 
            Vector3 targetPos = Player.Instance.HeadPosition;
            // An ignored axis takes the pointer's own coordinate, so the facing direction has no
            // component along it. For example, ignoring Y keeps the facing direction horizontal.
            targetPos.x = ignoreAxisX ? transform.position.x : targetPos.x;
            targetPos.y = ignoreAxisY ? transform.position.y : targetPos.y;
            targetPos.z = ignoreAxisZ ? transform.position.z : targetPos.z;

            transform.forward = (targetPos - transform.position).normalized;
            // Here, rotation is an extra turn applied after facing the head; in the else branch it
            // is the absolute world rotation.
            transform.rotation *= Quaternion.Euler(rotation);
        }
        else
        {
            transform.rotation = Quaternion.Euler(rotation);
        }

        transform.localPosition = spawnPoint;
        // The offset is added in world space after the local base position is restored.
        transform.position += offset;
    }

    private void OnDestroy()
    {
        destroySubject.OnNext(Unit.Default);
    }
}
