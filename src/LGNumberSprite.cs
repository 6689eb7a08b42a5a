/*
 * Draws an integer as a row of digit sprites. Start builds one child sprite object per allowed
 * digit. Setting Value only raises a flag, and Update redraws the digits once the component is
 * ready, so a value set before Start is shown on the first ready frame.
 */
using UnityEngine;


public class LGNumberSprite : MonoBehaviour
{
    [SerializeField]
    Sprite[] _sprites = new Sprite[10];

    [Range(1, 12)]
    public int MaxDigits = 1;

    GameObject[] _digits;
    SpriteRenderer[] _renderers;

    [SerializeField]
    int _value;
    public int Value 
    { 
        get{return _value;} 
        set
        { 
            _value = value; 
            Set();
        } 
    }

    public Vector3 Scale = Vector3.one;

    STATES _state = STATES.LIMBO;
    bool _set = false;

    void Start()
    {
		_digits = new GameObject[MaxDigits];
		_renderers = new SpriteRenderer[MaxDigits];
		for(int i=0; i < MaxDigits; i++)
		{
			_digits[i] = new GameObject(""+i);
			_digits[i].layer = gameObject.layer;
			_renderers[i] = _digits[i].AddComponent<SpriteRenderer>();
			_digits[i].transform.position = transform.position;
			_digits[i].transform.rotation = transform.rotation;
            _digits[i].transform.localScale = Scale;
            _digits[i].transform.parent = gameObject.transform;
		}
		Set();
        _state = STATES.READY;
    }

    void Update()
    {
        switch (_state)
        {
            case STATES.READY:
                if (_set)
                {
                    _set = false;
                    Set(_value);
                }
                break;

            default:
                break;
        }
    }

    void Set()
    {
        _set = true;
    }

    void Set(int number)
    {
        string numberString;
        float x;

        x = 0;

        numberString = number.ToString();
        // Digits fill the slots left to right, slots past the number's length are blanked, and
        // digits past MaxDigits are not drawn; for example, 42 with three slots shows 4, 2 and an
        // empty third slot.
        for (int i = 0; i < MaxDigits; i++)
        {
            if (i < numberString.Length)
            {
                _renderers[i].sprite = _sprites[numberString[i] - '0'];
                _digits[i].transform.localPosition = Vector3.zero;
                // Each digit is offset by the summed widths of the earlier digit sprites, times
                // Scale.x.
                _digits[i].transform.Translate(x * Scale.x, 0, 0);
                x += _renderers[i].sprite.bounds.size.x;
            }
            else
            {
                _renderers[i].sprite = null;
            }
        }
    }


    enum STATES
    {
        LIMBO,
        READY
    }
}
