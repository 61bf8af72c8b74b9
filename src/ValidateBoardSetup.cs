using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ValidateBoardSetup {
	/// <summary>
	/// Returns an empty string when the set-up is accepted, otherwise the first message that fails.
	/// Only pieces on a square are counted.
	/// </summary>
	public static string ValidateBoard(List<SinglePawn> pawnsList){
		int pawnLen = pawnsList.Count;
		bool wKing = false;
		bool bKing = false;
		List<SinglePawn> pawns = new List<SinglePawn>();
		List<SinglePawn> wBishop = new List<SinglePawn>();
		List<SinglePawn> bBishop = new List<SinglePawn>();
		int wRookCount = 0;
		int wKnightCount = 0;
		int wBishopCount = 0;
		int wQueenCount = 0;
		int wPawnCount = 0;

		int bRookCount = 0;
		int bKnightCount = 0;
		int bBishopCount = 0;
		int bQueenCount = 0;
		int bPawnCount = 0;

		for(int i=0; i<pawnLen; i++){
			SinglePawn pawn = pawnsList[i];
			if(pawn.MySquare != null){
				switch (pawn.PawnName) {
					case "P": wPawnCount ++; pawns.Add(pawn); break;
					// Black pawns go into the same list, because the rank check below covers pawns of
					// both colours.
					case "p": bPawnCount ++; pawns.Add(pawn); break;
					case "R": wRookCount ++; break;
					case "r": bRookCount ++; break;
					case "N": wKnightCount ++; break;
					case "n": bKnightCount ++; break;
					case "B": wBishopCount ++; wBishop.Add(pawn); break;
					case "b": bBishopCount ++; bBishop.Add(pawn); break;
					case "Q": wQueenCount ++; break;
					case "q": bQueenCount ++; break;
					case "K": 	
						if(!wKing){
							wKing = true;
						}else{
							return "A Puzzle should contain\nonly One <0> King".Replace("<0>" ,"White");
						}
						break;
					case "k": 	
						if(!bKing){
							bKing = true;
						}else{
							return "A Puzzle should contain\nonly One <0> King".Replace("<0>" ,"Black");
						}
						break;
				}

			}
		}

		// Both kings are required, and the duplicate check above already ensures at most one of
		// each.
		if(!wKing){
			return "A Puzzle should contain\na <0> King".Replace("<0>" ,"White");
		}
		if(!bKing){
			return "A Puzzle should contain\na <0> King".Replace("<0>" ,"Black");
		}

		pawnLen = wPawnCount + bPawnCount;
		for(int i=0; i<pawnLen; i++){
			// The square name is read as file letter then rank number, for example "e4" gives rank
			// 4.
			int rank = int.Parse(pawns[i].MySquare.SquareName.Substring(1));
			if(rank == 1 || rank == 8  ){
				string tRank = rank == 1?"1st" :"8th";
				return "Pawns cannot be placed in <0> Rank".Replace("<0>" ,tRank);
			}
		}

		// No Pawn of Either Color can be on 1st or 8th rank.
		// First 8 (Includes Pawns initially) Extra pawns of a color replaces that color's piece when it is captured.
		// So A Player can have following extra pieces compared to their initial setup -
		// Maximum 6 Extra Pawns (Don't get promoted within Above 8, Also must have first come as initial and then only as capture replacement)
		// Maximum 8 extra pieces (Additional Rook, Knight or Bishop)
		// Maximum 2 extra Queens (Because it can capture 1 and be itself 1 - so max 2)
		
		int wTotalPieces = 8, bTotalPieces = 8;
		if(wPawnCount > wTotalPieces){
			return "<0> has more than 8 pawns".Replace("<0>" ,"White");
		}
		if(bPawnCount > bTotalPieces){
			return "<0> has more than 8 pawns".Replace("<0>" ,"Black");
		}
		// Each pawn under 8 could have promoted. With 6 pawns, 2 extra rooks, knights, bishops or
		// queens are allowed in all.
		wTotalPieces -= wPawnCount;
		bTotalPieces -= bPawnCount;
		
		if(wRookCount - 2 > wTotalPieces){
			return "<0> has more Rooks than possible".Replace("<0>" ,"White");
		}
		if(bRookCount - 2 > bTotalPieces){
			return "<0> has more Rooks than possible".Replace("<0>" ,"Black");
		}
		// Extras of each kind use up the shared promotion allowance in turn: rooks, then knights,
		// bishops and queens.
		wTotalPieces -= (wRookCount > 2 ? wRookCount - 2 : 0 );
		bTotalPieces -= (bRookCount > 2 ? bRookCount - 2 : 0 );

		if(wKnightCount - 2 > wTotalPieces){
			return "<0> has more Knights than possible".Replace("<0>" ,"White");
		}
		if(bKnightCount - 2 > bTotalPieces){
			return "<0> has more Knights than possible".Replace("<0>" ,"Black");
		}
		wTotalPieces -= (wKnightCount > 2 ? wKnightCount - 2 : 0 );
		bTotalPieces -= (bKnightCount > 2 ? bKnightCount - 2 : 0 );

		if(wBishopCount - 2 > wTotalPieces){
			return "<0> has more Bishops than possible".Replace("<0>" ,"White");
		}
		if(bBishopCount - 2 > bTotalPieces){
			return "<0> has more Bishops than possible".Replace("<0>" ,"Black");
		}
		wTotalPieces -= (wBishopCount > 2 ? wBishopCount - 2 : 0 );
		bTotalPieces -= (bBishopCount > 2 ? bBishopCount - 2 : 0 );

		// There is one original queen, so every other queen must have come from a promotion.
		if(wQueenCount - 1 > wTotalPieces){
			return "<0> has more Queens than possible".Replace("<0>" ,"White");
		}
		if(bQueenCount - 1 > bTotalPieces){
			return "<0> has more Queens than possible".Replace("<0>" ,"Black");
		}


		// If there are no pawns, rooks or queens left, then game will end. For example white has lone knight and
		// black team has 2 knights or knight and bishop

		// King connot be eliminated either
		if(wPawnCount == 0 && bPawnCount == 0 && wRookCount == 0 && bRookCount == 0 && wQueenCount == 0 && bQueenCount == 0)
		{
			// A bishop plus a knight on one side counts as enough.
			if(wBishopCount > 0 && wKnightCount > 0){
				// Its Fine
			}else if(bBishopCount > 0 && bKnightCount > 0){
				// Its Fine
			}else{
				// Both these can be set to have
				// except white Knight white Bishop and opposite sides
				// except black Knight black Bishop and opposite sides
				bool whiteOK = true;
				bool blackOK = true;
				// Bishops that all stand on one square colour count as insufficient, and so does a
				// lone knight, but 2 or more knights pass.
				if(wBishopCount > 0){
					bool isWhiteSquare = wBishop[0].MySquare.IsWhiteSquare;
					for(int i=1; i<wBishopCount; i++){
						if(isWhiteSquare != wBishop[i].MySquare.IsWhiteSquare){ 
							whiteOK = false;
							break;
						}
					}
				}else if(wKnightCount > 1){
					whiteOK = false;
				}
				// Black is checked only if white has already been found insufficient. Both sides
				// have to be insufficient for the set-up to be refused.
				if( whiteOK ){
					if(bBishopCount > 0){
						bool isWhiteSquare = bBishop[0].MySquare.IsWhiteSquare;
						for(int i=1; i<bBishopCount; i++){
							if(isWhiteSquare != bBishop[i].MySquare.IsWhiteSquare){ 
								blackOK = false;
								break;
							}
						}
					}else if(bKnightCount > 1){
						blackOK = false;
					}
				}
				if(whiteOK && blackOK){
					return "Insufficient pieces to end the game";
				}
			}
		}

		return string.Empty;
	}
}
