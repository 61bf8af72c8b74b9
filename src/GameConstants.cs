/*
 * Holds the shared constants for the chess client: scene ids, a 720 by 1280 reference canvas
 * centred on the origin, piece letters with signed material values, board size and square names,
 * the field positions inside a board-state string, knight and king move offsets, and fixed layout
 * coordinates for team, one-on-one and single-player views. Everything is static, so the derived
 * values below are computed once when the type is first used.
 */
using CommonLib;
using UnityEngine;
using System.Collections.Generic;
using Messages;

public class GameConstants
{
    public const int APP_NUMBER = 1;

    public const short SCENE_0 = 0;
    public const short SPLASH_SCENE = 1;
    public const short LOGIN_SCENE = 2;
    public const short LOBBY_SCENE = 3;
    public const short CHAT_SCENE = 4;
    public const short GAME_TABLE_SCENE = 5;
    public const short TOURNAMENT_LOBBY_SCENE = 6;

    public static int TOTAL_SCREEN_WIDTH = 720;
    public static int TOTAL_SCREEN_HEIGHT = 1280;
    /// <summary>
    /// The four edges are computed once from the width and height at type initialisation; with 720
    /// by 1280 they are -360, 360, 640 and -640, and assigning new width or height values later
    /// does not change them.
    /// </summary>
    public static int LEFT_END = -TOTAL_SCREEN_WIDTH / 2;
    public static int RIGHT_END = TOTAL_SCREEN_WIDTH / 2;
    public static int TOP_END = TOTAL_SCREEN_HEIGHT / 2;
    public static int BOTTOM_END = -TOTAL_SCREEN_HEIGHT / 2;

    public const int PORTRAIT_TOP_BG_WIDTH = 844;
    public const int LANDSCAPE_TOP_BG_WIDTH = 1550;

    /// <summary>
    /// White pieces use upper-case letters and black pieces the same letters in lower case,
    /// matching the piece field of INITIAL_BOARD.
    /// </summary>
    public const string ROOK_WHITE = "R";
    public const string KNIGHT_WHITE = "N";
    public const string BISHOP_WHITE = "B";
    public const string QUEEN_WHITE = "Q";
    public const string KING_WHITE = "K";
    public const string PAWN_WHITE = "P";

    public const string ROOK_BLACK = "r";
    public const string KNIGHT_BLACK = "n";
    public const string BISHOP_BLACK = "b";
    public const string QUEEN_BLACK = "q";
    public const string KING_BLACK = "k";
    public const string PAWN_BLACK = "p";

    /// <summary>
    /// These side letters match the second field of INITIAL_BOARD, where "w" marks white to move.
    /// </summary>
    public const string BLACK = "b";
    public const string WHITE = "w";

    /// <summary>
    /// White values are positive and black values negative, with kings worth zero, so material of
    /// both sides can be added together; a white queen and a black rook give 9 + (-5) = 4 in
    /// white's favour.
    /// </summary>
    public readonly static Dictionary<string, int> PIECE_VALUE = new Dictionary<string, int>()
    { 
        {KING_WHITE, 0}, {KING_BLACK, 0}, {PAWN_WHITE, 1}, {PAWN_BLACK, -1}, {KNIGHT_WHITE, 3}, {KNIGHT_BLACK, -3},
        {BISHOP_WHITE, 3}, {BISHOP_BLACK, -3}, {ROOK_WHITE, 5}, {ROOK_BLACK, -5}, {QUEEN_WHITE, 9}, {QUEEN_BLACK, -9},
    };

    public readonly static Vector2 SQUARE_START = new Vector2(269.5f, 269.5f);
    public const int TOTAL_SQUARES = 64;
    
    /// <summary>
    /// Index 0 is rank "1" and file "a", so the index pair (0, 0) names square a1 and (7, 7) names
    /// h8.
    /// </summary>
    public readonly static string[] ROW_NAMES = { "1", "2", "3", "4", "5", "6", "7", "8" };
    public readonly static string[] COLUMN_NAMES = { "a", "b", "c", "d", "e", "f", "g", "h" };

    public readonly static int TOTAL_ROWS = ROW_NAMES.Length;
    public readonly static int TOTAL_COLUMNS = COLUMN_NAMES.Length;

    /// <summary>
    /// Castling columns are zero-based indexes into COLUMN_NAMES (6 is "g", 2 is "c"), while
    /// WHITE_ROW and BLACK_ROW are one-based rank numbers, 1 and 8.
    /// </summary>
    public const int KING_SIDE_CASTLE_COL_INDEX = 6;
    public const int QUEEN_SIDE_CASTLE_COL_INDEX = 2; 
    public const int WHITE_ROW = 1;
    public readonly static int BLACK_ROW = TOTAL_ROWS;

    public const int MAX_PLAYERS_IN_A_TEAM = 4;

    /// <summary>
    /// The index constants number the space-separated fields of this string: 0 placement, 1 side to
    /// move, 2 castling rights "KQkq", 3 en passant "-", 4 half-move count, 5 move count, then 6
    /// move notation and 7 move value, both "-" at the start.
    /// </summary>
    public const string INITIAL_BOARD = "rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1 - -";
    public const int BOARD_SETUP_INDEX = 0;
    public const int MOVE_COLOR_INDEX = 1;
    public const int CASTLING_INDEX = 2;
    public const int EN_PASSANT_INDEX = 3;
    public const int HALF_MOVE_INDEX = 4;
    public const int MOVE_COUNT_INDEX = 5;
    public const int MOVE_NOTATION_INDEX = 6;
    public const int MOVE_VALUE_INDEX = 7;

    public const int TOTAL_POSSIBLE_KNIGHT_SQUARES = 8;
	
	/// <summary>
	/// Each row is one pair of offsets; the eight rows cover every combination of a 2-step and a
	/// 1-step in both directions, and TOTAL_POSSIBLE_KNIGHT_SQUARES equals the row count.
	/// </summary>
	public readonly static int[,] POSSIBLE_KNIGHT_SQUARES = 
	{
		{ 2, 1},
		{ 2,-1},
		{ 1, 2},
		{ 1,-2},
		{-2, 1},
		{-2,-1},
		{-1, 2},
		{-1,-2}	
	};

    public const int TOTAL_POSSIBLE_KING_SQUARES = 8;

    /// <summary>
    /// The eight rows walk once around the ring of neighbouring squares, and
    /// TOTAL_POSSIBLE_KING_SQUARES equals the row count.
    /// </summary>
    public readonly static int[,] POSSIBLE_KING_SQUARES = 
	{
		{ 1, 1},
		{ 1, 0},
		{ 1,-1},
		{ 0,-1},
		{-1,-1},
		{-1, 0},
		{-1, 1},
		{ 0, 1}
	};

    /// <summary>
    /// In team layouts the top timer and the top captured-pieces strip share y 362, and the bottom
    /// ones share -375.
    /// </summary>
    public const int TEAM_GAME_TIMER_TOP_Y = 362;
    public const int TEAM_GAME_TIMER_BOTTOM_Y = -375;

    public const int TEAM_GAME_CAPTURED_PIECES_TOP_X = -300;
    public const int TEAM_GAME_CAPTURED_PIECES_TOP_Y = 362;

    public const int TEAM_GAME_CAPTURED_PIECES_BOTTOM_X = -300;
    public const int TEAM_GAME_CAPTURED_PIECES_BOTTOM_Y = -375;

    public const int TEAM_GAME_BOARD_PORTRAIT_Y = 410;

    public const int TEAM_GAME_MOVE_NOTATION_Y = 845;

    public const int TEAM_GAME_PLAYER_VIEW_TOP = 48;
    public const int TEAM_GAME_PLAYER_VIEW_BOTTOM = 785;

    public const int TEAM_GAME_BOARD_LANDSCAPE_Y = 90;

    public const int TEAM_GAME_PLAYER_VIEW_TOP_LANDSCAPE = 580;
    public const int TEAM_GAME_PLAYER_VIEW_BOTTOM_LANDSCAPE = -420;

    public const int MOVE_NOTATION_Y_LANDSCAPE = -530;

    /// <summary>
    /// In one-on-one layouts the timers and captured-pieces strips share y 385 at the top and -400
    /// at the bottom.
    /// </summary>
    public const int ONE_ON_ONE_TIMER_TOP_Y = 385;
    public const int ONE_ON_ONE_TIMER_BOTTOM_Y = -400;

    public const int ONE_ON_ONE_CAPTURED_PIECES_TOP_X = -300;
    public const int ONE_ON_ONE_CAPTURED_PIECES_TOP_Y = 385;

    public const int ONE_ON_ONE_CAPTURED_PIECES_BOTTOM_X = -300;
    public const int ONE_ON_ONE_CAPTURED_PIECES_BOTTOM_Y = -400;

    public const int ONE_ON_ONE_GAME_BOARD_Y = 100;

    public const int ONE_ON_ONE_MOVE_NOTATION_Y = -400;

    public const int ONE_ON_ONE_PLAYER_VIEW_TOP = 485;
    public const int ONE_ON_ONE_PLAYER_VIEW_BOTTOM = -300;

    public const int ONE_ON_ONE_PLAYER_VIEW_TOP_LANDSCAPE = 588;
    public const int ONE_ON_ONE_PLAYER_VIEW_BOTTOM_LANDSCAPE = -440;

    public const int SINGLE_PLAYER_XPOS = 150;
    public const int SINGLE_PLAYER_XPOS_LANDSCAPE = 350;

    public const int RANDOM_TEAM_ID = -100;
    public const int RANDOM_SINGLE_ID = -101;

    public const int MY_GROUP_ID = 0;
}
