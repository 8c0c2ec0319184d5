/*
 * Picks random slots from a grid of areas, each split into FAN_DIV_NUM fans, so that no slot
 * repeats until every slot has been used. Lot first draws an area that still has a free fan, then
 * draws a free fan inside that area, and stores both in areaIndex and fanIndex. FixLot marks the
 * drawn slot as taken and clears the whole grid once every slot is full. Because of that reset,
 * Lot can always find a free area as long as there is at least one area, and FixLot does nothing
 * unless Lot has been called since the last FixLot.
 */
using System.Linq;
using Scramble.InGame.Util;

namespace Scramble
{
		namespace InGame
		{
				namespace Model
				{
						namespace Ability
						{
								public class Disperser
								{
										public const int FAN_DIV_NUM = 8;  //円を何分割するか

										/// <summary>
										/// One row per area and one flag per fan; true means the
										/// fan has already been given out.
										/// </summary>
										private bool[][] areas;

										public Disperser (int areaMax)
										{
												areas = new bool[areaMax][];
												for (int i = 0; i < areaMax; i++) {
														areas [i] = new bool[FAN_DIV_NUM];
												}
												areaIndex = -1;
												fanIndex = -1;
										}

										public int areaIndex { get; private set; }

										public int fanIndex { get; private set; }

										public void Lot ()
										{
												areaIndex = -1;
												fanIndex = -1;
												// The draw is mapped onto the free areas by counting
												// "tickets" across repeated passes, so a value
												// larger than the number of free areas wraps around.
												// With 3 areas, area 1 full and randArea 3: pass 1
												// gives tickets 0 (area 0) and 1 (area 2), pass 2
												// gives ticket 2 (area 0) and 3 (area 2), so area 2
												// is chosen.
												int areaDiv = areas.Length + 1;
												int randArea = InGameRand.RangeInt (0, areaDiv);
												int areaTickets = 0;
												// The `areaIndex < 0` test stops further passes once
												// the inner break has picked an area.
												for (int i = 0; i < areaDiv && areaIndex < 0; i++) {
														for (int j = 0; j < areas.Length; j++) {
																if (areas [j].Any (a => a == false)) { //空いている円が１つでもあったら
																		if (areaTickets == randArea) {
																				areaIndex = j;
																				break;
																		} else {
																				areaTickets++;
																		}
																}
														}
												}
												var area = areas [areaIndex];
												// The fan is drawn the same way, counting tickets
												// only over this area's free fans.
												int fanDiv = area.Length + 1;
												int randFan = InGameRand.RangeInt (0, fanDiv);
												int fanTickets = 0;
												for (int i = 0; i < fanDiv && fanIndex < 0; i++) {
														for (int j = 0; j < area.Length; j++) {
																if (area [j] == false) {
																		if (fanTickets == randFan) {
																				fanIndex = j;
																				break;
																		} else {
																				fanTickets++;
																		}
																}
														}
												}
										}

										/// <summary>
										/// Does nothing when there is no pending draw, because both
										/// indices are -1 before Lot and after a previous FixLot.
										/// </summary>
										public void FixLot ()
										{
												if (areaIndex >= 0 && fanIndex >= 0) {
														areas [areaIndex] [fanIndex] = true;
														areaIndex = -1;
														fanIndex = -1;
														// Clearing every flag here keeps the invariant that
														// at least one area has a free fan for the next Lot.
														if (areas.Where (w => w.Any(a => a == false)).Any () == false) { //空いている円が１つも無い時 
																for (int i = 0; i < areas.Length; i++) {
																		for (int j = 0; j < areas [i].Length; j++) {
																				areas [i] [j] = false;
																		}
																}
														}
												}
										}

								}
						}
				}
		}
}
