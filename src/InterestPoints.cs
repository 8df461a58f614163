/*
 * Exposes a static list of this object's direct children as interest points. Awake sets Instance,
 * but the list stays null until Start fills it, so earlier reads see null.
 */
using System.Collections.Generic;
using UnityEngine;

public class InterestPoints : MonoBehaviour
{
    protected static InterestPoints instance;
    public static InterestPoints Instance
    {
        get
        {
            return instance;
        }
    }

    private List<Transform> interestTransforms;
    public List<Transform> InterestTransforms
    {
        get
        {
            return interestTransforms;
        }
        set
        {
            interestTransforms = value;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        InterestTransforms = new List<Transform>();

        // Iterating a Transform visits only its immediate children, and children added after Start
        // are not picked up.
        foreach (Transform trans in transform)
        {
            InterestTransforms.Add(trans);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
