/*
 * An empty component that declares no fields or methods.
 */
using UnityEngine;
using System;
using URandom = UnityEngine.Random;

public class PPGetCoinsController : MonoBehaviour
{
    
}
