/*
 * Gathers a character's attAction components and answers lookups over them. Awake finds the owning
 * charBase on this object or its parent, collects the actions from this object or else from its
 * children, and sorts them once with sortCallback. Every first-match search below therefore
 * returns the earliest action in that order. Each frame, Update ticks every action, resets the
 * forced attack id once nothing is playing, and clears the character's attack buttons. The stop
 * and damage helpers fan out to the actions that match a type and play state.
 */
using UnityEngine;
using System.Collections;

public class attActionManager : MonoBehaviour
{
    [System.NonSerialized]
    public charBase _obj;
    [System.NonSerialized]
    public attAction[] _attAction;

    /// <summary>
    /// Orders actions so that any type comes before Not. Next, only when neither action is Attack,
    /// Skill, LevelUP, SpeedUP or GetItem, the higher type value comes first. After that, non-combo
    /// actions precede combo ones, then the lower button comes first, then the lower _AIAttackHP.
    /// </summary>
    public class sortCallback : IComparer
    {
        public int Compare(object x, object y)
        {
            attAction a = (attAction)x;
            attAction b = (attAction)y;

            // Example: two non-combo Attack actions on the same button with HP 30 and 50 sort with
            // the 30 one first. A pair of Attack and Jump skips the type comparison and falls
            // through to the combo test.
            if (a._type != AttackType.Not && b._type == AttackType.Not)
            {
                return -1;
            }
            else if (a._type == AttackType.Not && b._type != AttackType.Not)
            {
                return 1;
            }
            else if (a._type != AttackType.Attack && a._type != AttackType.Skill && a._type != AttackType.LevelUP && a._type != AttackType.SpeedUP && a._type != AttackType.GetItem &&
                b._type != AttackType.Attack && b._type != AttackType.Skill && b._type != AttackType.LevelUP && b._type != AttackType.SpeedUP && b._type != AttackType.GetItem)
            {
                if (a._type < b._type)
                {
                    return 1;
                }
                else if (a._type > b._type)
                {
                    return -1;
                }
            }

            if (a._combo == false && b._combo == true)
            {
                return -1;
            }
            else if (a._combo == true && b._combo == false)
            {
                return 1;
            }

            if (a._gameBtn < b._gameBtn)
            {
                return -1;
            }
            else if (a._gameBtn > b._gameBtn)
            {
                return 1;
            }

            if (a._AIAttackHP > b._AIAttackHP)
            {
                return 1;
            }
            else if (a._AIAttackHP < b._AIAttackHP)
            {
                return -1;
            }

            return 0;
        }
    }

    public void SetDmg(bool keepAtt)
    {
        // Damage interrupts every action unless the caller keeps the attack, but death interrupts
        // regardless.
        if (!keepAtt || _obj._isDeath)
        {
            foreach (attAction att in _attAction)
            {
                att.SetDmg();
            }
        }
    }

    public attAction FindAction(int id)
    {
        foreach (attAction att in _attAction)
        {
            if (att.GetID() == id)
            {
                return att;
            }
        }

        return null;
    }

    public attAction FindAction(string name)
    {
        foreach (attAction att in _attAction)
        {
            if (att._name == name)
            {
                return att;
            }
        }

        return null;
    }

    public attAction FindAction(AttackType type)
    {
        foreach (attAction att in _attAction)
        {
            // Types are tested as bit flags, so an action matches if it shares any bit with the
            // mask.
            if ((att._type & type) != 0)
            {
                return att;
            }
        }

        return null;
    }

    /// <summary>
    /// A skillLevel of 0 accepts any level; any other value must match exactly. The default mask
    /// covers Attack and Skill.
    /// </summary>
    public attAction FindAction(AttackButton btn, int skillLevel, bool air = false, AttackType type = AttackType.Attack | AttackType.Skill)
    {
        if (skillLevel == 0)
        {
            foreach (attAction att in _attAction)
            {
                if ((att._type & type) != 0 && att._gameBtn == btn && att._air == air)
                {
                    return att;
                }
            }
        }
        else
        {
            foreach (attAction att in _attAction)
            {
                if ((att._type & type) != 0 && att._gameBtn == btn && att._air == air && att._skillLevel == skillLevel)
                {
                    return att;
                }
            }
        }

        return null;
    }

    public attAction FindActionHashCode(int hashCode)
    {
        foreach (attAction att in _attAction)
        {
            if (att._hashCode == hashCode)
            {
                return att;
            }
        }

        return null;
    }

    public attAction IsPlaying()
    {
        foreach (attAction att in _attAction)
        {
            if (att._setPlay)
            {
                return att;
            }
        }

        return null;
    }

    public attAction IsTypePlaying(int type)
    {
        foreach (attAction att in _attAction)
        {
            // The int is reinterpreted as AttackType flags and tested by bit overlap.
            if ((att._type & (AttackType)type) != AttackType.Not)
            {
                if (att._setPlay)
                {
                    return att;
                }
            }
        }

        return null;
    }

    public attAction IsAttackTypePlaying(bool includeAir = true)
    {
        foreach (attAction att in _attAction)
        {
            // Uses exact equality, so an action whose type combines several flags does not match
            // here, unlike the bit tests above.
            if (att._type == AttackType.Attack || att._type == AttackType.Skill || att._type == AttackType.LevelUP)
            {
                if (att._setPlay)
                {
                    if (includeAir || att._air == false)
                    {
                        return att;
                    }
                }
            }
        }

        return null;
    }

    public attAction IsAirTypePlaying()
    {
        foreach (attAction att in _attAction)
        {
            if ((att._type & (AttackType.Attack | AttackType.Skill)) != 0)
            {
                if (att._setPlay && att._air)
                {
                    return att;
                }
            }
        }

        return null;
    }

    public attAction IsFallTypePlaying()
    {
        foreach (attAction att in _attAction)
        {
            if ((att._type & AttackType.Fall) != 0)
            {
                if (att._setPlay)
                {
                    return att;
                }
            }
        }

        return null;
    }

    public void AirTypeAllStop(bool forcedAnimStop = false)
    {
        foreach (attAction att in _attAction)
        {
            if (att._setPlay)
            {
                // Stops airborne Attack, Skill and LevelUP actions, and any jump or fall action,
                // as long as it is playing.
                if (((att._type == AttackType.Attack || att._type == AttackType.Skill || att._type == AttackType.LevelUP) && att._air == true)
                    || (att._type == AttackType.Jump || att._type == AttackType.Fall))
                {
                    att.AttackStop(false, forcedAnimStop);
                }
            }
        }
    }

    public void AttackTypeAllStop(bool forceStop = false)
    {
        foreach (attAction att in _attAction)
        {
            if (att._type == AttackType.Attack || att._type == AttackType.Skill || att._type == AttackType.LevelUP)
            {
                if (att._setPlay)
                {
                    att.AttackStop(false, forceStop);
                }
            }
        }
    }

    void Awake()
    {
        _obj = GetComponent<charBase>();

        // Falls back to the parent when the component sits on a child object.
        if (_obj == null && transform.parent)
        {
            _obj = transform.parent.GetComponent<charBase>();
        }

        _attAction = GetComponents<attAction>();

        // Children are searched only when this object holds no actions itself.
        if (_attAction.Length <= 0)
        {
            _attAction = GetComponentsInChildren<attAction>();
        }

        // The single sort here fixes the order that every lookup relies on.
        System.Array.Sort(_attAction, new sortCallback());
    }

    void Update()
    {
        // Nothing ticks outside a running game scene.
        if (SceneGame._game == null)
        {
            return;
        }

        foreach (attAction att in _attAction)
        {
            att.ActionUpdate(false);
        }

        // The forced attack id stays set while any action plays. Once none plays, it is reset and
        // every action's combo-running flag is cleared. The message is shown on any frame that
        // began with the id set.
        if (_obj._forceAttID != 0)
        {
            bool isActionPlay = false;

            for (int i = 0, imax = _attAction.Length; i < imax; i++)
            {
                if (_attAction[i]._setPlay)
                {
                    isActionPlay = true;
                    break;
                }
            }

            if (!isActionPlay)
            {
                _obj._forceAttID = 0;

                for (int i = 0, imax = _attAction.Length; i < imax; i++)
                {
                    _attAction[i]._isRunCurCombo = false;
                }
            }

            charMessage.ShowMessage(_obj, charMessageType.attack, null);
        }

        // Attack buttons are cleared with true, except while a damage animation plays.
        _obj.CelarAttBtn(_obj._isDmgAnimPlay ? false : true);
    }
}
