using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Field : MonoBehaviour
{
    /// <summary> The spawn points </summary>
    [SerializeField] Transform SpawnPointParent;

    /// <summary> The breakable part parent </summary>
    [SerializeField] Transform BreakablePartParent;

    /// <summary> The breakable parts </summary>
    List<BreakablePart> BreakableParts = new List<BreakablePart>();

    [SerializeField] bool snowFall;

    /// <summary> The spawn points </summary>
    Transform[] spawnPoints;

    /// <summary> The timer </summary>
    float timer;

    /// <summary> The current index </summary>
    public int currentIndex;

    /// <summary> The break per time </summary>
    float breakPerTime;

    /// <summary> The main part </summary>
    BreakablePart mainPart;

    /// <summary> The coroutines </summary>
    Coroutine[] coroutines;

    /// <summary>
    /// Gets the spawn points.
    /// </summary>
    /// <value>
    /// The spawn points.
    /// </value>
    public Transform[] SpawnPoints
    {
        get
        {
            if (spawnPoints == null)
            {
                int ChildCount = SpawnPointParent.childCount;
                spawnPoints = new Transform[ChildCount];
                for (int i = 0; i < ChildCount; i++)
                {
                    spawnPoints[i] = SpawnPointParent.GetChild(i);
                }
            }
            return spawnPoints;
        }
    }

    /// <summary>
    /// Inits this instance.
    /// </summary>
    public void Init()
    {
        Debug.Log("Field_Init=============");

        int count = BreakablePartParent.childCount - 1;
        for (int i = count, j = 0; i > 0; i--, j++)
        {
            BreakablePart part = BreakablePartParent.GetChild(i).GetComponent<BreakablePart>();
            part.index = j;
            part.field = this;
            BreakableParts.Add(part);
        }

        mainPart = BreakablePartParent.GetChild(0).GetComponent<BreakablePart>();
        coroutines = new Coroutine[BreakablePartParent.childCount];
    }

    /// <summary>
    /// Gets the part by index.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <returns></returns>
    public BreakablePart GetPartByIndex(int index)
    {
        Debug.Log("Field_GetPartByIndex=============");
        if (index >= BreakableParts.Count) return null;
        if (index < 0) return null;
        return BreakableParts[index];
    }

    /// <summary>
    /// Resets this instance.
    /// </summary>
    public void Reset()
    {
        Debug.Log("Field_Reset=============");

        transform.localScale = Vector3.one;
        foreach (var part in BreakableParts)
        {
            Transform T = part.transform;
            T.DOKill();

            T.localPosition = Vector3.zero;
            T.localRotation = Quaternion.identity;
            part.gameObject.layer = LayerMask.NameToLayer("FieldCollider");
            foreach (var meshMat in T.GetComponent<MeshRenderer>().materials)
            {
                meshMat.color = Color.white;
            }
        }

        timer = 0;
        breakPerTime = FieldManager.Instance.TimeofOnePlay / BreakableParts.Count;

        for (int i = 0; i < coroutines.Length; i++)
        {
            if (coroutines[i] != null)
            {
                StopCoroutine(coroutines[i]);
                coroutines[i] = null;
            }
        }

        currentIndex = 0;
    }

    /// <summary>
    /// Updates the status.
    /// </summary>
    public void UpdateStatus()
    {
        if (transform.localScale.x < 0.25)
        {
            return;
        }

        transform.localScale -= new Vector3(1, 0, 1) / FieldManager.Instance.TimeofOnePlay * Time.deltaTime;
    }

    /// <summary>
    /// Updates the status for break.
    /// </summary>
    public void UpdateStatusForBreak()
    {
        timer += Time.deltaTime;

        int index = Mathf.FloorToInt(timer / breakPerTime);

        if (index >= BreakableParts.Count)
        {
            return;
        }

        if (index > currentIndex)
        {
            coroutines[index - 1] = StartCoroutine(BreakPart(index - 1));
        }
        currentIndex = index;
    }

    /// <summary>
    /// Breaks the part.
    /// </summary>
    /// <param name="idx">The index.</param>
    /// <returns></returns>
    IEnumerator BreakPart(int idx)
    {
        Debug.Log("Field_BreakPart=============");

        if (ConfigManager.Instance.GetConfig() == null || ConfigManager.Instance.GetConfig().aiAvoidBreakpart)
        {
            BreakableParts[idx].gameObject.layer = LayerMask.NameToLayer("Default");
        }

        BreakableParts[idx].breaked = true;

        MeshRenderer M = BreakableParts[idx].GetComponent<MeshRenderer>();

        M.materials[0].DOColor(Color.red + Color.gray, 0.6f);
        if (M.materials.Length > 1)
            M.materials[1].DOColor(Color.red + Color.gray, 0.6f);

        yield return new WaitForSeconds(0.6f);

        M.materials[0].DOColor(Color.white, 0.6f);
        if (M.materials.Length > 1)
            M.materials[1].DOColor(Color.white, 0.6f);

        yield return new WaitForSeconds(0.6f);

        M.materials[0].DOColor(Color.red + Color.gray, 0.6f);
        if (M.materials.Length > 1)
            M.materials[1].DOColor(Color.red + Color.gray, 0.6f);

        yield return new WaitForSeconds(0.6f);

        M.materials[0].DOColor(Color.white, 0.6f);
        if (M.materials.Length > 1)
            M.materials[1].DOColor(Color.white, 0.6f);

        yield return new WaitForSeconds(0.6f);

        BreakableParts[idx].transform.DOLocalMoveY(-20f, 4f).SetEase(Ease.InQuad);

        coroutines[idx] = null;
    }

    /// <summary>
    /// Gets or sets a value indicating whether [snow fall].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [snow fall]; otherwise, <c>false</c>.
    /// </value>
    public bool SnowFall
    {
        get => snowFall;
        set => snowFall = value;
    }

    /// <summary>
    /// Gets the main part.
    /// </summary>
    /// <value>
    /// The main part.
    /// </value>
    public BreakablePart MainPart => mainPart;
}
