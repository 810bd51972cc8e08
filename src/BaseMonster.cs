/*
 * Adds a skill name and a drop list, created empty, to BaseRole.
 */
using System.Collections.Generic;
public class BaseMonster : BaseRole
{
    public string skill ;
    public List<string> droplist = new List<string>();
}
