/*
 * Holds a pack's goods list; ProductDB keeps these keyed by subtype string.
 */
using System.Collections.Generic;
using BlackSurvival.Model;

public class PackData
{
	public List<Goods> goodsList;
}
