/*
 * Shows a horizontal row of bonus sprites as children of this object. Start creates MaxImages
 * child objects, each with a SpriteRenderer, and then marks the list READY. Add can be called at
 * any time; it only queues an index. Update moves the queued indices into the list once the state
 * is READY, so calls made before Start are not lost. Each added index lays out the whole row
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActiveBonusList : MonoBehaviour
{
    [SerializeField]
    private Sprite[] _bonusImages = new Sprite[10];
    [Range(1, 12)]
    public int MaxImages = 1;
    public Vector3 Scale = Vector3.one;

    private enum STATES
    {
        LIMBO,
        READY
    }

    private GameObject[] _bonus;
    private SpriteRenderer[] _renderers;
    private List<int> _list;
    private bool _add;
    /// <summary>
    /// Created with the field rather than in Start, so Add can queue indices before Start has run.
    /// </summary>
    private List<int> _indices = new List<int>();
    /// <summary>
    /// Defaults to LIMBO, the first enum value, and becomes READY only at the end of Start, after
    /// the child renderers exist.
    /// </summary>
    private STATES _state;

	private void Start () 
	{
        _list = new List<int>();
        _bonus = new GameObject[MaxImages];
        _renderers = new SpriteRenderer[MaxImages];

        for (int i = 0; i < MaxImages; i++)
        {
            // The child objects are named by their slot number only.
            _bonus[i] = new GameObject(string.Empty + i);
            _bonus[i].layer = gameObject.layer;

            _renderers[i] = _bonus[i].AddComponent<SpriteRenderer>();

            _bonus[i].transform.position = gameObject.transform.position;
            _bonus[i].transform.rotation = gameObject.transform.rotation;
            _bonus[i].transform.localScale = Scale;
            _bonus[i].transform.parent = gameObject.transform;
        }
        _state = STATES.READY;
	}
	
	
	private void Update () 
	{
        switch (_state)
        {
            case STATES.READY:
                if (_add)
                {
                    _add = false;
                    foreach (int index in _indices)
                    {
                        AddIndex(index);
                    }
                    _indices.Clear();
                }
                break;
        }
	}

    public void Add(int index)
    {
        // Indices are drawn one frame later in Update, not here, so a call made before Start never
        // touches renderers that don't exist yet.
        _indices.Add(index);
        _add = true;
    }

    /// <summary>
    /// Appends the index and then redraws every slot from the start of the list. Indices beyond
    /// MaxImages stay in the list but get no slot. Each sprite is shifted along its own x axis by
    /// the summed widths of the sprites before it, times Scale.x. For example, two sprites each 1
    /// unit wide with Scale.x 2 sit at x 0 and x 2.
    /// </summary>
    private void AddIndex(int bonusIndex)
    {
        _list.Add(bonusIndex);
        float offset = 0.0f;
        for (int i = 0; i < MaxImages; i++)
        {
            if (i < _list.Count)
            {
                // The index must be inside _bonusImages, which holds 10 entries by default.
                _renderers[i].sprite = _bonusImages[_list[i]];

                _bonus[i].transform.localPosition = Vector3.zero;
                _bonus[i].transform.Translate(offset * Scale.x, 0.0f, 0.0f);

                offset += _renderers[i].sprite.bounds.size.x;
            }
            else
            {
                // Slots past the end of the list are blanked, so no old sprite is left showing.
                _renderers[i].sprite = null;
            }
        }
    }
}
