/*
 * Character model that owns pooled wheel trails at its trailAnchors and ties them to a
 * BallHolderController. SetColor rents one trail per anchor and tints the body material.
 * RegisterController parents the model and hooks controller events: it re-rents trails on jump and
 * death, restores trail time on landing and rescales widths on kills. It unhooks these handlers
 * when the model is destroyed.
 */
using System;
using System.Collections.Generic;
using HyperCasual;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Object = UnityEngine.Object;

public class Model : MonoBehaviour
{
    private List<TrailForPool> trails = new List<TrailForPool>();
    public bool canChangeColor = true;
    [SerializeField] private float trailWidth = 0.1f;
    public Vector3 ballAnchorOffset = Vector3.zero;
    
    [SerializeField] private List<Transform> trailAnchors;
    [SerializeField] private int bodyMaterialIndex;
    public  Transform headAnchor;

    public int rankLevel;
    private BallHolderController controller;

    public void SetColor(Color color)
    {
        foreach (var trailAnchor in trailAnchors)
        {
            // Trails are rented before the renderer check, so a model without a Renderer still
            // gets its trails.
            TrailForPool trail = SingletonMonoBehaviour<PoolManager>.Instance.wheelTrailPool.Rent();
            trail.transform.position = trailAnchor.position;
            trail.startWidth = trailWidth;
            trail.Init(0, trailAnchor, SingletonMonoBehaviour<PoolManager>.Instance.wheelTrailPool);
            trails.Add(trail);
        }
        var r = GetComponent<Renderer>();
        if (!r)
        {
            return;
        }
        if (canChangeColor)
        {
            // Renderer.materials returns this renderer's own material instances, so the tint
            // affects only this model.
            r.materials[bodyMaterialIndex].color = color;
        }
    }

    public Color GetColor()
    {
        Debug.Log("Model_GetColor==========");
        var r = GetComponent<Renderer>();
        if (!r)
        {
            return Color.black;
        }

        return r.materials[bodyMaterialIndex].color;
    }

    public void RegisterController(BallHolderController controller)
    {
        Debug.Log("Model_RegisterController==========");
        this.controller = controller;
        // Passing false keeps the model's local pose relative to the controller.
        transform.SetParent(controller.transform,false);

        controller.OnJumping += CastOffTrail;
        controller.OnLanding += ReactiveTrail;
        controller.OnDead += CastOffTrail;
        
        // Kept in a variable so the same delegate can be removed on destroy. Width follows the
        // controller's X scale, e.g. 0.1 at scale 2 gives 0.2.
        Action<int> onKillPlayer = _ =>
        {
            foreach (var trailForPool in trails)
            {
                trailForPool.startWidth = trailWidth * controller.transform.localScale.x;
            }
        };
        controller.OnKillPlayer += onKillPlayer;

        gameObject.OnDestroyAsObservable().Subscribe(_ =>
        {
            controller.OnDead -= CastOffTrail;
            controller.OnJumping -= CastOffTrail;
            controller.OnLanding -= ReactiveTrail;
            controller.OnKillPlayer -= onKillPlayer;
        });

        this.controller.model = this;
    }

    public void CastOffTrail()
    {
        Debug.Log("Model_CastOffTrail==========");
        CastOffTrail(
            Vector3.zero);
    }

    public void CastOffTrail(Vector3 blowDir)
    {
        Debug.Log("Model_CastOffTrail==========");
        foreach (var trailForPool in trails)
        {
            // Each old trail is passed 6 and the list is cleared. Fresh trails are then rented at
            // every anchor, so the list ends with one trail per anchor.
            trailForPool.CastOffTrail(6);
        }

        trails.Clear();

        foreach (var trailAnchor in trailAnchors)
        {
            TrailForPool trail = SingletonMonoBehaviour<PoolManager>.Instance.wheelTrailPool.Rent();
            trail.transform.position = trailAnchor.position;
            trail.Init(0, trailAnchor, SingletonMonoBehaviour<PoolManager>.Instance.wheelTrailPool);
            // Without a registered controller the width is 1 instead of the scaled trailWidth.
            trail.startWidth = controller != null ? trailWidth * controller.transform.localScale.x : 1;
            trails.Add(trail);
        }
    }
    
    public void ReactiveTrail()
    {
        Debug.Log("Model_ReactiveTrail==========");
        foreach (var trail in trails)
        {
            trail.time = 5;
        }
    }
}
