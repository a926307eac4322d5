/*
 * Keeps every game text under an id string, with one translation per language id in array order,
 * and returns the entry for the language Languages currently reports. Strings come back raw:
 * callers fill any {0} or {1} placeholders, and for TID_TURNS_TO_BOSS they append the count. With
 * language id 1, for example, any id yields the second string of its array.
 */
using System.Collections.Generic;

/// <summary>
/// The game's texts by id, one entry per language: 0 English, 1 Russian.
/// </summary>
public static class BMLanguagePack
{

    /// <summary>
    /// Each array needs an entry for every id GetCurLangId can return. Keys use the default
    /// case-sensitive comparer, so an id must match exactly, apostrophe included, as in
    /// TID_TUT_HERO'S_HEALTH.
    /// </summary>
    static readonly Dictionary<string, string[]> texts = new Dictionary<string, string[]>
    {
        // GameController appends " " and the number.
        { "TID_TURNS_TO_BOSS", new string[] {
            "Turns to boss:",
            "Ходов до босса:" } },

        { "TID_TUT_HERO_CARD", new string[] {
            "This is your hero. Collect as much gold as you can before he falls.",
            "Это ваш герой. Соберите как можно больше золота, пока он жив." } },

        // {0} current health, {1} max health.
        { "TID_TUT_HERO'S_HEALTH", new string[] {
            "Your hero has {0} of {1} health. When it runs out, the game is over.",
            "У героя {0} из {1} здоровья. Когда оно кончится, игра окончена." } },

        { "TID_TUT_MOVEMENT", new string[] {
            "Tap a card above, below, left or right of the hero to take it. The hero steps onto its place and the cards behind him slide after him. A blockade lets him through only when its counter reaches 0.",
            "Нажмите на карту сверху, снизу, слева или справа от героя, чтобы взять её. Герой встанет на её место, а карты позади него сдвинутся следом. Преграда пропустит его, только когда её счётчик дойдёт до 0." } },

        { "TID_TUT_MOVEMENT_WITH_FINGER", new string[] {
            "Try it: tap the card under the finger.",
            "Попробуйте: нажмите на карту под пальцем." } },

        // {0} the enemy's health.
        { "TID_TUT_ENEMY", new string[] {
            "This enemy has {0} health. Beating it costs you {0} health (your shield takes the hit first) and earns you gold.",
            "У врага {0} здоровья. Победив его, вы потеряете {0} здоровья (удар сначала примет щит) и получите золото." } },

        // {0} the potion's level.
        { "TID_TUT_POTION", new string[] {
            "A potion restores up to {0} health, but never above your maximum.",
            "Зелье восстанавливает до {0} здоровья, но не больше максимума." } },

        // {0} the shield's level.
        { "TID_TUT_SHIELD", new string[] {
            "A shield of {0}. It takes hits before your health does. If your shield is already as strong, it adds only 1.",
            "Щит силой {0}. Он принимает удары раньше здоровья. Если ваш щит не слабее, он прибавит только 1." } },

        { "TID_TUT_TRAP", new string[] {
            "A trap hurts by its number only while it is active. It switches on and off every turn: step on it while it is off to pass safely.",
            "Ловушка ранит на своё число, только пока она активна. Каждый ход она включается и выключается: проходите, когда она выключена." } },

        // {0} the barrel's level.
        { "TID_TUT_BARREL", new string[] {
            "Break the barrel: the hero stays where he is and a new card of strength {0} appears in its place. It takes a turn.",
            "Разбейте бочку: герой останется на месте, а вместо неё появится новая карта с силой {0}. Это займёт ход." } },

        // {0} turns.
        { "TID_TUT_SHOE", new string[] {
            "A shoe gives you {0} more turns, and taking it costs no turn.",
            "Ботинок добавляет ходы: +{0}. Взять его можно, не тратя ход." } },

        // {0} seconds.
        { "TID_TUT_HOURGLASS", new string[] {
            "An hourglass adds {0} seconds to the clock, but never above the starting time.",
            "Песочные часы добавляют секунды: +{0}, но не больше начального времени." } },

        // {0} the boss's health.
        { "TID_TUT_BOSS", new string[] {
            "A boss with {0} health! Beating it costs you {0} health, but raises your max health by 1 and your gold multiplier.",
            "У босса {0} здоровья! Победа над ним стоит {0} здоровья, но увеличивает максимум здоровья на 1 и множитель золота." } },
    };

    /// <summary>
    /// An unknown id throws KeyNotFoundException from the dictionary; a language id past the end of
    /// the array throws IndexOutOfRangeException.
    /// </summary>
    public static string GetTranslatedString(string id)
    {
        // The language is read on every call, so after a switch the next text fetched is already
        // in the new language, with nothing cached here.
        return texts[id][Languages.inst.GetCurLangId()];
    }
}
