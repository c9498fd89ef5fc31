/*
 * Shows a crown at the head of the sibling Model when Success starts, pops it in with an elastic
 * scale, and spins it while Success, Result or RouletteUI are running. It is hidden at Start and
 * again when Back ends.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;

public class CrownMover : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
 
        gameObject.SetActive(false);
        StateManager.Back.OnEnd.Subscribe(_ =>
        {
            gameObject.SetActive(false);
        });
        
        StateManager.Success.OnStart.Subscribe(_ =>
        {
            gameObject.SetActive(true);
            // Looks for the Model under this object's parent; if none is found, the crown keeps
            // its current position.
            var model = transform.parent.transform.GetComponentInChildren<Model>();
            if (model != null)
            {
                transform.position = model.headAnchor.position;                
            }
            transform.localScale = Vector3.zero;
            transform.DOScale(1f,1f).SetEase(Ease.OutElastic);
        });
        StateManager.Success.OnFixedUpdate.Subscribe(_ =>
        {
            Move();
        });
        StateManager.Result.OnFixedUpdate.Subscribe(_ =>
        {
            Move();
        });

        StateManager.RouletteUI.OnFixedUpdate.Subscribe(_ =>
        {
            Move();
        });
    }

    private void Move()
    {
        // Spins 90 degrees per second around Y; inside the fixed-update streams, deltaTime is the
        // fixed step length.
        transform.Rotate(0, 90 * Time.deltaTime, 0);
    }
}
