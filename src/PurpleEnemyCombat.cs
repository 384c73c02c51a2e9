/*
 * Purple enemy combat with no overrides: all of its behaviour comes from BaseEnemyCombat.
 */
using UnityEngine;

public class PurpleEnemyCombat : BaseEnemyCombat { }
