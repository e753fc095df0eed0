/*
 * Holds one static table that maps English UI strings to Korean and Japanese text, and returns the
 * string that matches the current language. Init fills the shared dict once. Text then looks up a
 * key by exact match. Init therefore has to run before Text for any translation to appear; until
 * then every lookup misses and the English key comes back. Each value is an array whose index 0 is
 * Korean and index 1 is Japanese, and Text never reads index 2. For every language other than
 * Korean or Japanese, the key itself is the text that gets shown.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every member is static, so all callers share one table and one init flag for the life of the
/// program.
/// </summary>
public class Locale
{
    /// <summary>
    /// Starts false. Only Init changes it, and only to true, so once set it stays set.
    /// </summary>
    static bool isInited = false;

    /// <summary>
    /// Dictionary.Add throws ArgumentException when the key is already present. A second full run
    /// would therefore fail on its very first entry, and the flag makes later calls return at once
    /// instead. For the same reason, every key added in this method must be distinct from all the
    /// others.
    /// </summary>
    public static void Init()
    {
        if (isInited)
        {
            return;
        }

        // Set before the table is filled, so every later call returns at the check above without
        // touching dict again.
        isInited = true;

		// The key is the English text, which other languages show as-is. The value holds Korean,
		// then Japanese, then an empty third slot. The embedded \r\n breaks are part of the key,
		// so a caller must pass the same breaks for the lookup to hit. The translations place
		// their own breaks.
		dict.Add("Connect to server failed. Try to connect again.", new string[]{
			"서버 접속에 에러가 발생했습니다.\r\n잠시 후 다시 접속해보세요.",
			"サーバーの接続にエラーが発生しました.\r\nしばらくして再度接続してください.", 
			""} 
		);

		dict.Add("Try to connect", new string[]{"접속 재시도", "再接続", ""});

		dict.Add("Download Now", new string[]{"지금 다운로드", "今すぐダウンロード", ""});
		dict.Add("The latest version available.", new string[]{"새 버전 다운로드가 가능합니다.", "新しいバージョンのダウンロードが可能です.", ""});

		dict.Add("Download", new string[]{"다운로드", "ダウンロード", ""});
		dict.Add("You have to download the latest version.", new string[]{"신규 버전을 다운로드해야합니다.", "新しいバージョンをダウンロードする必要があります.", ""});


		// The key and both translations carry the same {0} placeholder, so one argument list fits
		// whichever of these strings Text returns.
		dict.Add("It is changed into {0}.\r\nWould you like to get the new game now?\r\n(* Keep your game data)", new string[]{
			"{0}로 변경됐습니다.\r\n새로운 게임을 지금 받을까요?\r\n(* 게임 데이터 유지)",
			"{0}に変更されました.\r\n新しいゲームを今得るか？\r\n(* ゲームデータ保持)", 
			""}
		);

		// Kaishu and Kai have the same Japanese value, so in Japanese those two names display
		// identically.
		dict.Add("Duran", new string[]{"듀란", "デュラン", ""});
		dict.Add("Klein", new string[]{"클레인", "クレイン", ""});
		dict.Add("Kaishu", new string[]{"카이슈", "カイ", ""});
		dict.Add("Margar", new string[]{"마르가르", "マルガル", ""});
		dict.Add("Leucine", new string[]{"루신", "ルーシン", ""});
		dict.Add("Eascal", new string[]{"애스칼", "アッシュカール", ""});
		dict.Add("Jaycle", new string[]{"제이클", "ジェイクール", ""});
		dict.Add("Martin", new string[]{"마르틴", "マルティン", ""});
		dict.Add("Kai", new string[]{"카이", "カイ", ""});
		dict.Add("Crobie", new string[]{"크로비", "クロビ", ""});
		dict.Add("Case", new string[]{"케이스", "ケース", ""});
		dict.Add("Terrsmith", new string[]{"테르스미스", "テルスミス", ""});
		dict.Add("Torenc", new string[]{"토렌크", "トレンク", ""});
		dict.Add("Barrtom", new string[]{"바르톰", "バルトム", ""});
		dict.Add("Telon", new string[]{"테론", "ティロン", ""});
		dict.Add("Milen", new string[]{"미렌", "ミレン", ""});
		dict.Add("Syuiki", new string[]{"슈이키", "シューイキ", ""});
		dict.Add("Rara", new string[]{"라라", "ララ", ""});
		dict.Add("Liseulei", new string[]{"리스레이", "リスレイ", ""});
		dict.Add("Christine", new string[]{"크리스틴", "クリスティン", ""});

		dict.Add("Warrior", new string[]{"전사", "戦士", ""});
		dict.Add("Mage", new string[]{"마법사", "魔法師", ""});
		dict.Add("Archer", new string[]{"궁수", "射手", ""});
		dict.Add("Dealer", new string[]{"딜러", "攻撃者", ""});
		dict.Add("Healer", new string[]{"힐러", "治療師", ""});
		dict.Add("Tanker", new string[]{"탱커", "守護者", ""});
		dict.Add("Buffer", new string[]{"버퍼", "助け者", ""});


		// The translations need not be literal renderings of the key. The table only decides which
		// string appears for each language.
		dict.Add("Sword Strike", new string[]{"난타", "ナンタ", ""});
		dict.Add("Lightning", new string[]{"뇌격", "雷撃", ""});
		dict.Add("Smash", new string[]{"영웅의 일격", "英雄の一撃", ""});
		dict.Add("Ground Impact", new string[]{"지면 강타", "地面強打", ""});
		dict.Add("Provocation", new string[]{"광역 도발", "広域挑発", ""});
		dict.Add("Team Heal", new string[]{"광역 힐", "広域治療", ""});
		dict.Add("Fireball", new string[]{"화염구", "炎口", ""});
		dict.Add("Blackhole", new string[]{"블랙홀", "ブラックホール", ""});
		dict.Add("Lightning Ball", new string[]{"라이트닝 볼", "ライトニングボール", ""});
		dict.Add("Starfall", new string[]{"섬광", "流星", ""});
		dict.Add("Corpse Explosion", new string[]{"시체 폭발", "死体爆発", ""});
		dict.Add("Blind", new string[]{"블라인드", "ブラインド", ""});
		dict.Add("Magical Arrow", new string[]{"신비한 화살", "魔法の矢", ""});
		dict.Add("Holy Defense", new string[]{"황금 방패", "魔法の盾", ""});
		dict.Add("Divine Shield", new string[]{"빛의 보호막", "光の保護膜", ""});
		dict.Add("Multishot", new string[]{"멀티샷", "マルチショット", ""});
		dict.Add("Burning Arrow", new string[]{"불화살", "火矢", ""});
		dict.Add("Explosion Arrow", new string[]{"폭발 화살", "爆発矢", ""});
		dict.Add("Critical Buff", new string[]{"크리티컬 버프", "クリティカル\u00A0バフ", ""});


		// "Cool Time" and "Cooltime" are separate keys with identical translations. The lookup is
		// ordinal and case-sensitive, so every spelling a caller uses needs its own entry. The
		// same holds for "SpellPower" and "Spell Power".
		dict.Add("Cool Time", new string[]{"쿨타임", "クールタイム", ""});
		dict.Add("Sec", new string[]{"초", "秒", ""});
		dict.Add("Buff", new string[]{"버프", "バフ", ""});
		dict.Add("Debuff", new string[]{"디버프", "デバフ", ""});
		dict.Add("Damage", new string[]{"데미지", "ダメージ", ""});
		dict.Add("Heal", new string[]{"힐량", "ヒール量", ""});
		dict.Add("Divine", new string[]{"무적", "無敵", ""});
		dict.Add("Attack", new string[]{"공격력", "攻撃力", ""});
		dict.Add("SpellPower", new string[]{"주문력", "注文力", ""});
		dict.Add("Vitility", new string[]{"체력", "体力", ""});
		dict.Add("Defence", new string[]{"방어력", "防御力", ""});
		dict.Add("Evade", new string[]{"회피율", "回避率", ""});
		dict.Add("Regen", new string[]{"체력재생", "体力再生", ""});
		dict.Add("Critical", new string[]{"크리티컬", "クリティカル", ""});
		dict.Add("Haste", new string[]{"공속", "攻撃速度", ""});
		dict.Add("Cooltime", new string[]{"쿨타임", "クールタイム", ""});
		dict.Add("Resist", new string[]{"저항력", "抵抗力", ""});
		dict.Add("Spell Power", new string[]{"주문력", "注文力", ""});
		dict.Add("Team Critical", new string[]{"아군 크리티컬", "味方クリティカル", ""});
		dict.Add("Duration", new string[]{"지속시간", "持続時間", ""});
		dict.Add("Team Damage Decrease", new string[]{"팀 데미지 감소", "チームのダメージ減少", ""});


		// The Japanese value here is the English word itself. In Japanese this label shows the
		// same text as in English.
		dict.Add("Team", new string[]{"팀관리", "Team", ""});
		dict.Add("Add", new string[]{"추가", "追加", ""});
		dict.Add("Assign Unit", new string[]{"유닛 배치", "ユニット配置", ""});
		dict.Add("Unassign Unit", new string[]{"유닛 배치 해제", "ユニット配置解除", ""});
		dict.Add("Power", new string[]{"총 전투력", "総戦闘力", ""});
		dict.Add("Bonus Power", new string[]{"보너스 전투력", "ボーナス戦闘力", ""});
		dict.Add("Hire", new string[]{"고용", "雇用", ""});
		dict.Add("HP Regen", new string[]{"체력회복", "体力回復", ""});

		dict.Add("Attack Speed", new string[]{"공격속도", "攻撃速度", ""});

		dict.Add("Skill CoolTime", new string[]{"스킬 쿨타임", "スキルクールタイム", ""});

		// "Stamina" and "Vitility" are different keys with the same Korean and Japanese text.
		// Either key works, but only in its exact spelling.
		dict.Add("Stamina", new string[]{"체력", "体力", ""});
		dict.Add("Now", new string[]{"현재", "現在", ""});
		dict.Add("Level", new string[]{"레벨", "レベル", ""});
		dict.Add("Upgrade", new string[]{"업그레이드", "アップグレード", ""});
		dict.Add("Revival:", new string[]{"부활:", "復活:", ""});

		dict.Add("Stat", new string[]{"스텟", "ステータス", ""});
		dict.Add("Skill", new string[]{"스킬", "スキ", ""});
		dict.Add("Inventory", new string[]{"인벤토리", "インベントリ", ""});
		dict.Add("PvP", new string[]{"PvP", "PvP", ""});
		dict.Add("Camp", new string[]{"캠프", "キャンプ", ""});
		dict.Add("Store", new string[]{"상점", "ストア", ""});
		dict.Add("Learn", new string[]{"배우기", "学ぶ", ""});
		// The Japanese value adds a line break that neither the key nor the Korean text has. Each
		// translation may wrap differently from the key.
		dict.Add("Expand Slot:", new string[]{"인벤토리 확장:", "インベントリの\r\n拡張:", ""});


		// "Upgrade Item", "Enchant Item" and "Item Enchant" are three keys that all resolve to the
		// same Korean and the same Japanese string.
		dict.Add("Upgrade Item", new string[]{"아이템 강화", "アイテム強化", ""});
		dict.Add("Enchant Item", new string[]{"아이템 강화", "アイテム強化", ""});

		dict.Add("Mount", new string[]{"착용", "装置着用", ""});
		dict.Add("Unmount", new string[]{"해제", "解除", ""});
		dict.Add("Extract Magic", new string[]{"마력 추출", "馬力抽出", ""});
		dict.Add("Delete", new string[]{"아이템 삭제", "アイテムの削除", ""});
		dict.Add("Open", new string[]{"아이템 열기", "アイテムの開く", ""});

		dict.Add("Item Enchant", new string[]{"아이템 강화", "アイテム強化", ""});
		dict.Add("Item Synthesis", new string[]{"아이템 합성", "アイテム合成", ""});
		dict.Add("Reagent", new string[]{"합성액", "合成液", ""});

		dict.Add("Show Roulette", new string[]{"룰렛 열기", "ルーレット開く", ""});
		dict.Add("You can get the daily reward.", new string[]{"출석 보상으로 룰렛을 돌리고 보석을 받으세요^^", "出席補償としてルーレットを回し宝石を受けてください", ""});
		
		dict.Add("Spin!", new string[]{"돌리기!", "回す!", ""});

		dict.Add("Get Jewel:", new string[]{"보석 받기:", "宝石受け取る:", ""});

		dict.Add("Reward", new string[]{"승리 보상", "勝利の補償", ""});
		dict.Add("Search", new string[]{"상대 찾기", "相手探し", ""});
		dict.Add("Searching", new string[]{"찾는 중", "探し中", ""});

		dict.Add("Jewel", new string[]{"보석", "宝石", ""});
		dict.Add("Gold", new string[]{"골드", "ゴールド", ""});
		dict.Add("Heart", new string[]{"하트", "ハート", ""});
		// Amounts are written into the keys themselves, and nothing in this class formats numbers.
		// A different amount needs its own key and translations.
		dict.Add("Jewel 100", new string[]{"보석 100개", "宝石100個", ""});
		dict.Add("Jewel 10,000", new string[]{"보석 10,000개", "宝石10,000個", ""});
		dict.Add("Jewel 30,000", new string[]{"보석 30,000개", "宝石30,000個", ""});
		dict.Add("Jewel 50,000", new string[]{"보석 50,000개", "宝石50,000個", ""});
		dict.Add("Jewel 100,000", new string[]{"보석 100,000개", "宝石100,000個", ""});
		dict.Add("Jewel 150,000", new string[]{"보석 150,000개", "宝石150,000個", ""});
		dict.Add("Jewel 200,000", new string[]{"보석 200,000개", "宝石200,000個", ""});
		dict.Add("1,000 Gold", new string[]{"1,000 골드", "1,000 ゴールド", ""});
		dict.Add("10,000 Gold", new string[]{"10,000 골드", "10,000 ゴールド", ""});

		dict.Add("Heart 1", new string[]{"하트 1개", "ハート 1個", ""});

		// Like the jewel amounts, each bonus figure is a fixed key. Looking up "Bonus: +200" would
		// miss and show the English text.
		dict.Add("Bonus: +100", new string[]{"보너스: +100개", "ボーナス: +100個", ""});
		dict.Add("Bonus: +5,000", new string[]{"보너스: +5,000개", "ボーナス: +5,000個", ""});
		dict.Add("Bonus: +15,000", new string[]{"보너스: +15,000개", "ボーナス:+15,000個", ""});
		dict.Add("Bonus: +25,000", new string[]{"보너스: +25,000개", "ボーナス: +25,000個", ""});
		dict.Add("Bonus: +50,000", new string[]{"보너스: +50,000개", "ボーナス: +50,000個", ""});
		dict.Add("Bonus: +75,000", new string[]{"보너스: +75,000개", "ボーナス: +75,000個", ""});
		dict.Add("Bonus: +100,000", new string[]{"보너스: +100,000개", "ボーナス: +100,000個", ""});

		// Dollar keys map to fixed won and yen strings; no conversion is computed. For example,
		// Text("0.99$") under Korean returns the stored won string unchanged. A new price point
		// needs its own entry.
		dict.Add("0.99$", new string[]{"1,000원", "99¥", ""});
		dict.Add("3.99$", new string[]{"4,900원", "450¥", ""});
		dict.Add("11.99$", new string[]{"14,700원", "1,360¥", ""});
		dict.Add("20.99$", new string[]{"24,500원", "2,250¥", ""});
		dict.Add("40.99$", new string[]{"49,000원", "4,500¥", ""});
		dict.Add("59.99$", new string[]{"73,500원", "6,800¥", ""});
		dict.Add("79.99$", new string[]{"98,000원", "9,000¥", ""});
		dict.Add("1.49$", new string[]{"2,000원", "190¥", ""});
		dict.Add("2.49$", new string[]{"3,000원", "280¥", ""});
		dict.Add("4.99$", new string[]{"6,000원", "550¥", ""});
		dict.Add("3.49$", new string[]{"3,900원", "360¥", ""});
		dict.Add("2.57$", new string[]{"3,000원", "277¥", ""});
		dict.Add("16.31$", new string[]{"19,000원", "1,750¥", ""});

        dict.Add("Ranking", new string[]{"랭킹", "ランキング", ""});
		// This array has only two elements. That is still enough, because Text reads only indexes
		// 0 and 1. An entry with a single element would throw IndexOutOfRangeException when the
		// language is Japanese.
		dict.Add("View", new string[]{"보기", "見る"});

        dict.Add("Achievement", new string[]{"업적", "業績", ""});

		dict.Add("Music", new string[]{"음악", "音楽", ""});
		dict.Add("Sound", new string[]{"효과음", "効果音", ""});
		dict.Add("On", new string[]{"켜기", "オン", ""});
		dict.Add("Off", new string[]{"끄기", "オフ", ""});

		dict.Add("Write Review", new string[]{"평가 남기기", "評価を残す", ""});
		dict.Add("Review", new string[]{"평가", "評価", ""});
		// The key uses only {0}, but both translations also use {1}. String.Format throws
		// FormatException when a placeholder index has no argument, so formatting this text needs
		// at least two values. The English key ignores the extra one.
		dict.Add("If you write a review, you can receive {0} jewels.", new string[]{
			"* 평가를 하시면 보석 {0}개를 지급해드려요^^\r\n5점을 주시면 확인 후 추가로 {1}개를 더 지급해드립니다.",
			"評価を残すと、宝石{0}個を支給しています.\r\n5点をいただければ確認後に追加で{1}個を、より支給いたします.",
			""}
		);

		dict.Add("Google Play Login", new string[]{"Google Play 계정 로그인", "Google Playアカウントのログイン", ""});
		dict.Add("Connected", new string[]{"연결됨", "接続中", ""});
		dict.Add("Login", new string[]{"로그인", "ログイン", ""});
		dict.Add("Contact us", new string[]{"문의하기", "お問い合わせ", ""});
		dict.Add("Contact", new string[]{"문의", "お問合せ", ""});
		dict.Add("Kind:", new string[]{"종류:", "種類:", ""});
		dict.Add("Content:", new string[]{"내용:", "内容:", ""});
		dict.Add("General question", new string[]{"일반 문의", "一般的なお問合せ", ""});
		dict.Add("Billing question", new string[]{"결제 관련 문의", "決済に関するお問合せ", ""});
		dict.Add("Bug report", new string[]{"버그 관련 문의", "エラーに関するお問合せ", ""});
		dict.Add("Please input your email address.", new string[]{"이메일 주소를 입력하세요.", "メールアドレスを入力してください.", ""});
		dict.Add("Please input your question.", new string[]{"내용을 입력하세요.", "内容を入力してください.", ""});
		dict.Add("Send", new string[]{"보내기", "送信", ""});
		dict.Add("We will respond within 24 hours.", new string[]{"24시간 내로 답변해드리겠습니다.", "24時間以内に回答いたします.", ""});
		dict.Add("The Google Play account login is required.", new string[]{"Google Play 계정 로그인이 필요합니다.", "Google Playアカウントのログインが必要です.", ""});
		dict.Add("Restart", new string[]{"다시 시작", "再開始", ""});
		// The key breaks its two sentences with \r\n, while both translations keep them on one
		// line.
		dict.Add("Unfortunately you are annihilated.\r\nWhat do you want to do?", new string[]{"안타깝게도 전멸했습니다. 어떻게 할까요?", "残念ながら全滅しました.どうしますか?", ""});
		dict.Add("Start again from the first stage", new string[]{"첫 스테이지부터 다시 시작", "最初のステージから再開始", ""});
		dict.Add("Do you want to buy the slot?", new string[]{"슬롯을 구입할까요?", "スロットを買いますか?", ""});
		dict.Add("Do you want to buy the character?", new string[]{"캐릭터를 구입할까요?", "キャラクターを買いますか?", ""});
		dict.Add("Do you want to upgrade the skill?", new string[]{"스킬을 업그레이드 할까요?", "スキルをアップグレードしますか?", ""});
		dict.Add("You have not enough jewel.\r\nDo you want to get more?", new string[]{"보석이 부족합니다. 더 구매할까요?", "宝石が不足してします.もっと買いますか?", ""});
		dict.Add("Enter Shop", new string[]{"상점으로 이동", "商店に行く", ""});
		dict.Add("Confirm", new string[]{"확인", "確認", ""});
		dict.Add("Quit", new string[]{"종료", "終了", ""});
		dict.Add("Do you want to quit?", new string[]{"정말로 종료할까요?", "本当に終了しますか?", ""});
		dict.Add("Not enough jewel.", new string[]{"보석이 부족해요.", "宝石が不足してします.", ""});
		dict.Add("Change formation", new string[]{"유닛 배치 변경", "ユニット配置変更", ""});
		dict.Add("We couldn't find a suitable opponent.", new string[]{"적당한 상대를 찾지 못했어요.", "適切な相手が見つけませんでした.", ""});
		dict.Add("You should assign on the slot at least one more unit.", new string[]{"슬롯에 하나 이상의 유닛을 배치해야합니다.", "スロットに1つ以上のユニットを配置する必要があります.", ""});
		// The required unit counts 4 and 6 get separate keys rather than a placeholder, so each
		// count is looked up by its own full sentence.
		dict.Add("The fewer units placed in the unit slot.\r\n* Require 4 or more units.", new string[]{"유닛 슬롯에 배치된 유닛이 적어요.\r\n* 최소 필요 유닛 수: 4", "ユニットスロットに配置されたユニットが少ないです.\r\n* 最小必要ユニット数: 4", ""});
		dict.Add("The fewer units placed in the unit slot.\r\n* Require 6 or more units.", new string[]{"유닛 슬롯에 배치된 유닛이 적어요.\r\n* 최소 필요 유닛 수: 6", "ユニットスロットに配置されたユニットが少ないです.\r\n* 最小必要ユニット数: 6", ""});
		dict.Add("Stage Clear Reward", new string[]{"스테이지 클리어 보너스", "ステージクリアボーナス", ""});
		dict.Add("Unit Stat", new string[]{"유닛 스탯", "ユニットステータス", ""});
		dict.Add("day", new string[]{"일", "日", ""});
		dict.Add("hour", new string[]{"시", "時", ""});
		dict.Add("m", new string[]{"분", "分", ""});
		dict.Add("s", new string[]{"초", "秒", ""});
		// The translations state a minimum power value that the English key does not mention.
		// Players in other languages see only the key sentence.
		dict.Add("Not enough battle power.", new string[]{"전투력 20 이상부터 참여 가능해요.", "戦闘力20以上から参加可能です.", ""});
		// Both translations are much longer than the key and add a warning sentence. The key works
		// only as an identifier here, not as a literal source text.
		dict.Add("Do you want to assign?", new string[]{"배치된 유닛을 교체 할까요?\r\n교체 시 유닛 배치 창을 닫으면\r\n이전 스테이지 부터 다시 시작합니다.", "配置されたユニットを交換したいですか\r\nを交換する際ユニットの配置ウィンドウを閉じると、\r\n以前ステージから再開始します.", ""});
		dict.Add("Do you want to unassign?", new string[]{"배치된 유닛을 슬롯에서 해제할까요?\r\n슬롯에서 해제하고, 유닛 배치 창을 닫으면\r\n이전 스테이지 부터 다시 시작합니다.", "配置されたユニットをスロットから解除しますか?\r\nスロットから解除して、ユニットの配置ウィンドウを閉じると、\r\n以前ステージから再開始します.", ""});
		dict.Add("Show AD", new string[]{"광고보기", "広告を見る", ""});
		dict.Add("Get Jewel", new string[]{"보석 받기", "宝石を受け取る", ""});
		dict.Add("Get Gold", new string[]{"골드 받기", "ゴールドを受け取る", ""});
		dict.Add("You will get the {0} jewels when see the advertisement.", new string[]{
			"광고를 보시면 보석 {0}개를 지급해드려요.",
			"広告を見れば宝石{0}個を支給してます.", 
			""}
		);
		dict.Add("You will get the {0} golds when see the advertisement.", new string[]{
			"광고를 보시면 {0}골드를 지급해드려요.",
			"広告を見ればゴールド{0}個を支給してます.", 
			""}
		);
		dict.Add("Daily Quest", new string[]{"일일 퀘스트", "デイリークエスト", ""});
		dict.Add("Kill", new string[]{"적 처치", "的 処置", ""});
		dict.Add("If you complete a quest, you can get the {0} jewels.", new string[]{
			"퀘스트를 완료하면 보석 {0}개를\r\n받을 수 있어요.",
			"クエストを完了すると、宝石{0}個を\r\n受けることができます.", 
			""}
		);
		dict.Add("Items upgrading material.", new string[]{"아이템 강화 재료", "アイテム強化材料", ""});
		// Short keys like "ea" and "lv" still need an exact, case-sensitive match. "EA" or "Lv"
		// would miss and be returned unchanged.
		dict.Add("ea", new string[]{"개", "個", ""});
		dict.Add("lv", new string[]{"레벨", "レベル", ""});
		dict.Add("Light Shoes", new string[]{"가벼운 신발", "軽い靴", ""});
		dict.Add("Light Robe", new string[]{"가벼운 로브", "軽いローブ", ""});
		dict.Add("Light Pants", new string[]{"가벼운 바지", "軽いパンツ", ""});
		dict.Add("Light Hat", new string[]{"가벼운 모자", "軽い帽子", ""});
		dict.Add("Light Glove", new string[]{"가벼운 장갑", "軽い手袋", ""});
		dict.Add("Light Belt", new string[]{"가벼운 벨트", "軽いベルト", ""});
		dict.Add("Noble Seal", new string[]{"고결한 인장", "高潔な引張", ""});
		dict.Add("Honor Seal", new string[]{"명예의 인장", "の栄光の引張", ""});
		dict.Add("Ruby Ring", new string[]{"루비 반지", "ルビーの指輪", ""});
		dict.Add("Long Sword", new string[]{"장검", "長剣", ""});
		dict.Add("Wooden Wand", new string[]{"나무 완드", "木ワンド", ""});
		dict.Add("Wooden Bow", new string[]{"나무 활", "木の弓", ""});
		dict.Add("Wooden Shield", new string[]{"나무 방패", "木の盾", ""});
		dict.Add("Wood", new string[]{"나무", "木", ""});
		dict.Add("Bronze Ore", new string[]{"청동 주괴", "青銅バー", ""});
		dict.Add("Essence", new string[]{"정수", "整水", ""});
		dict.Add("Gem", new string[]{"보석", "宝石", ""});
		dict.Add("Wooden Create", new string[]{"나무 상자", "木の箱", ""});
		dict.Add("It contains the treasure.", new string[]{"보물이 들어있어요.", "宝物が入っています.", ""});
		dict.Add("Do you want to extract the magic?", new string[]{"마력을 추출할까요?\r\n추출 시 아이템은 파괴됩니다.", "魔力を抽出したいですか?\r\n抽出時,アイテムは破壊されます.", ""});
		dict.Add("Do you want to delete the item?", new string[]{"아이템을 버릴까요?", "アイテムを捨てますか?", ""});
		dict.Add("You got the {0} essences.", new string[]{
			"정수 {0}개를 얻었습니다.",
			"整水{0}個を獲得しました.",
			""}
		);
		// The placeholder order differs between languages. With arguments ("Gold", 5), the key
		// reads "You got the 5 Gold.", while both translations put Gold before 5. The arguments
		// stay in the same order; only the string decides where each one lands.
		dict.Add("You got the {1} {0}.", new string[]{
			"{0} {1}개를 얻었습니다.",
			"{0} {1}個を獲得しました",
			""}
		);
		dict.Add("Do you want to enchant the item?", new string[]{"아이템을 강화 할까요?", "アイテムを強化したいですか？", ""});
		dict.Add("Do you want to synthesize the item?", new string[]{"아이템을 합성 할까요?", "アイテムを合成したいですか？", ""});
		dict.Add("Success", new string[]{"성공 확률", "成功確率", ""});
		dict.Add("The item upgrade was successful.", new string[]{"아이템 강화에 성공했어요.", "アイテムの強化に成功しました.", ""});
		dict.Add("The item upgrade was failed.", new string[]{"아이템 강화에 실패했어요.", "アイテムの強化に失敗しました.", ""});
		dict.Add("The synthesis item was successful.", new string[]{"아이템 합성이 성공했어요.", "アイテム合成に成功しました.", ""});
		dict.Add("The synthesis item was failed.", new string[]{"아이템 합성이 실패했어요.", "アイテム合成に失敗しました.", ""});
		dict.Add("You have not enough items for the item upgrade.\r\nDo you want to buy them?", new string[]{"아이템 강화를 하기 위한 아이템이 부족합니다.\r\n보석으로 구매할까요?", "アイテム強化をするためのアイテムが不足しています.\r\n宝石で購入したいですか?", ""});
		dict.Add("Purchase", new string[]{"구매", "購入", ""});
		dict.Add("Inventory is full. You have to make\r\nan empty slot on your inventory.", new string[]{"인벤토리에 아이템을 추가할 공간이 없습니다.\r\n인벤토리를 정리하고 다시 시도해주세요.", "インベントリにアイテムを追加するスペースがありません.\r\nインベントリを整理して、再試行してください.", ""});
		dict.Add("Do you want to expand your inventory?", new string[]{"인벤토리 슬롯을 확장할까요?", "インベントリスロットを拡張しますか?", ""});
		// The leading space belongs to the key. A lookup of the same sentence without it misses,
		// is logged, and shows the English text.
		dict.Add(" When you long touch the skill\r\nbutton, you can use to skill\r\nautomatically set the On/Off.", new string[]{"스킬 버튼을 길게 누르면 자동\r\n 사용 On/Off를 설정할 수 있어요.", "スキルボタンを長押しすると、自動\r\n使用On/ Offを設定することができます.", ""});
		dict.Add("You have purchased the {0} jewels.", new string[]{"보석 {0}개를 구입했습니다.", "宝石{0}個を購入しました.", ""});
		dict.Add("You can purchase the auto\r\nrestart item in the store.", new string[]{"상점에서 자동 재시작 아이템을\r\n구입할 수 있어요.", "商店で自動再開始アイテムを\r\n購入できます.", ""});
		// Each duration is its own key. The "2H" to "48H" and "30M" suffixes must be passed
		// exactly as written here.
		dict.Add("Game Speed x2 2H", new string[]{"게임 스피드 2배 2시간", "ゲームスピード2倍 2時間", ""});
		dict.Add("Game Speed x2 4H", new string[]{"게임 스피드 2배 4시간", "ゲームスピード2倍 4時間", ""});
		dict.Add("Game Speed x2 6H", new string[]{"게임 스피드 2배 6시간", "ゲームスピード2倍 6時間", ""});
		dict.Add("Game Speed x2 12H", new string[]{"게임 스피드 2배 12시간", "ゲームスピード2倍 12時間", ""});
		dict.Add("Game Speed x2 30M", new string[]{"게임 스피드 2배 30분", "ゲームスピード2倍 30分間", ""});
		dict.Add("Game Speed x2 24H", new string[]{"게임 스피드 2배 24시간", "ゲームスピード2倍 24時間", ""});
		dict.Add("Game Speed x2 48H", new string[]{"게임 스피드 2배 48시간", "ゲームスピード2倍 48時間", ""});
		dict.Add("Free", new string[]{"무료", "無料", ""});
		dict.Add("Applied for 2 hours", new string[]{"2시간 동안 적용", "2時間の間適用", ""});
		dict.Add("Applied for 6 hours", new string[]{"6시간 동안 적용", "6時間の間適用", ""});
		dict.Add("Applied for 12 hours", new string[]{"12시간 동안 적용", "12時間の間適用", ""});
		dict.Add("Applied for 30 mins(Once a day)", new string[]{"30분 동안 적용(하루에 한 번)", "30分間の間適用(一日一回)", ""});
		dict.Add("The item purchase was successfully.", new string[]{"아이템 구입을 완료했습니다.", "アイテムの購入を完了しました.", ""});
		dict.Add("Auto Restart", new string[]{"자동 재시작", "自動再開始", ""});
		dict.Add("Game Speed x2", new string[]{"게임 스피드 2배", "ゲームスピード2倍", ""});
		dict.Add("Linen", new string[]{"리넨", "リネン", ""});
		dict.Add("Light Helmet", new string[]{"가벼운 헬멧", "軽いヘルメット", ""});
		dict.Add("Light Boot", new string[]{"가벼운 부츠", "軽いブーツ", ""});
		dict.Add("Light Armor", new string[]{"가벼운 아머", "軽いアーマー", ""});
		dict.Add("Metal Create", new string[]{"금속 상자", "金属の箱", ""});
		dict.Add("Produce", new string[]{"제작", "製作", ""});
		dict.Add("It will be produced every {0} minutes.", new string[]{
			"{0}분에 한 개가 제작됩니다.",
			"{0}分に一個製作されます.", 
			""}
		);
		dict.Add("Get", new string[]{"수거", "回収", ""});
		dict.Add("It will be produced every day.", new string[]{"하루에 한 개가 제작됩니다.", "一日に一個製作されます.", ""});
		dict.Add("Rare Item", new string[]{"레어 아이템", "レアアイテム", ""});
		dict.Add("You have got the item: ", new string[]{"아이템 획득: ", "アイテム獲得: ", ""});
		dict.Add("Upgrading the item is destroyed when failure.\r\nHowever do you want to upgrade?", new string[]{"아이템 업그레이드 실패 시 아이템이 파괴됩니다.\r\n그래도 업그레이드 할까요?", "アイテムアップグレードが失敗した場合のアイテムが破壊されます.\r\nそれでもアップグレードしたいですか?", ""});
		dict.Add("Rapid Recovery", new string[]{"급회복", "級回復", ""});
		dict.Add("Attack Speed Buff", new string[]{"공속 버프", "攻撃速度バフ", ""});
		dict.Add("Team Attack Speed", new string[]{"아군 공격 속도", "味方の攻撃速度", ""});
		dict.Add("HP Regen Buff", new string[]{"체력 재생 버프", "体力再生バフ", ""});
		dict.Add("Team HP Regen", new string[]{"아군 체력 재생 ", "味方の体力再生", ""});
		dict.Add("Defence Buff", new string[]{"방어력 버프", "防御力バフ", ""});
		dict.Add("Team Defence", new string[]{"아군 방어력", "味方防御力", ""});
		dict.Add("Weakness", new string[]{"쇠약화", "衰弱", ""});
		dict.Add("Enemies Weakness", new string[]{"적군 쇠약화", "敵衰弱", ""});
		dict.Add("You got the {0} jewels.", new string[]{
			"보석 {0}개를 획득했습니다.",
			"宝石{0}個を獲得しました.", 
			""}
		);
		dict.Add("You got the {0} golds.", new string[]{
			"{0} 골드를 획득했습니다.",
			"{0}金を獲得しました.", 
			""}
		);
		dict.Add("You got the item.", new string[]{"아이템을 획득했습니다.", "アイテムを獲得しました.", ""});
		dict.Add("Do you want to buy the 1 heart?", new string[]{"부족한 1 하트를 구입할까요?", "足りない1ハートを買いますか?", ""});
		// {3:n0} formats the fourth argument as a number with group separators and no decimals.
		// For example, 12345 becomes "12,345" under a culture that groups with commas. Both
		// translations keep the same specifier, so the power value renders the same way in each.
		dict.Add("Record: {0}/{1}  Win Rate: {2}%  Team Power: {3:n0}", new string[]{
			"전적: {0}승 {1}패  승률: {2}%  팀 전투력: {3:n0}",
			"戦績: {0}勝 {1}敗  勝率:{2}%  チーム戦闘力: {3:n0}", 
			""}
		);
		dict.Add("Total Record: {0}/{1}  Win Rate: {2}%", new string[]{
			"총 전적: {0}승 {1}패  승률: {2}%",
			"全戦績: {0}勝 {1}敗  勝率:{2}%", 
			""}
		);
		dict.Add("Team Battle Power: {0:n0}", new string[]{
			"팀 전투력: {0:n0}",
			"チーム戦闘力: {0:n0}", 
			""}
		);
		// The "th" suffix exists only in the key. Both translations drop it and place {0} before
		// their word for stage.
		dict.Add("Start again from the {0}th stage", new string[]{
			"{0} 스테이지부터 다시 시작",
			"{0} ステージから 再開始", 
			""}
		);
		dict.Add("Do you want to buy the {0} gold?", new string[]{
			"부족한 {0}골드를 구입할까요?",
			"足りない{0}ゴールドを買いますか?", 
			""}
		);
		dict.Add("You can PvP after {0}.", new string[]{
			"{0} 후에 PvP가 가능합니다.",
			"{0} 後PvPが可能です.", 
			""}
		);
		dict.Add("Bonus Stat", new string[]{"보너스 스탯", "ボーナスステータス", ""});
		dict.Add("Info", new string[]{"정보", "情報", ""});
		dict.Add("All gear in the inventory", new string[]{"인벤토리내 모든 장비", "インベントリのすべての機器", ""});
		dict.Add("Please input your nickname to use\r\nin the game.", new string[]{"게임에서 사용할 이름을 입력해 주세요.", "ゲームで使用する名前を入力してください.", ""});
		// This key spans three \r\n breaks and ends in a parenthesised note. The caller's string
		// must repeat every break and space for the lookup to succeed.
		dict.Add("We're pleased to offer the 2x Game Speed Up Item(2 Hours)\r\n(* You can also use this item\r\nin the store for free.)", new string[]{
			"가입 환영으로 게임 속도 2배속(2시간)\r\n아이템을 지급합니다.\r\n(* 상점에서도 하루에 한 번 무료로 \r\n이용할 수 있어요.)",
			"登録ようこそにゲームの速度2倍速（2時間）\r\nアイテムを支給します.\r\n（* 店でも一日一回無料で\r\n利用することができますよ.）", 
			""}
		);
		dict.Add("Reward Item", new string[]{"보상 아이템", "報酬アイテム", ""});
		dict.Add("Badge", new string[]{"뱃지", "バッジ", ""});
		// "1th-3rd" is the key exactly as written. A caller using another spelling gets that
		// spelling back untranslated.
		dict.Add("1th-3rd", new string[]{"1위-3위", "1位-3位", ""});
		dict.Add("4th-10th", new string[]{"4위-10위", "4位-10位", ""});
		dict.Add("11th-20th", new string[]{"11위-20위", "11位-20位", ""});
		// Only {0} is used here, in the key and in both translations, so one argument fills all
		// three.
		dict.Add("Jewel {0}ea", new string[]{
			"보석 {0}개",
			"宝石{0}個", 
			""}
		);
		dict.Add("{0} Gold", new string[]{
			"{0} 골드",
			"{0} ゴールド", 
			""}
		);
		// The key is spelled "Gloabl", and the caller must pass that same spelling to get the
		// translation.
		dict.Add("Gloabl", new string[]{"전체 국가", "グローバル", ""});
		dict.Add("Local", new string[]{"로컬", "ローカル", ""});
		dict.Add("Select:", new string[]{"랭킹 선택:", "選択:", ""});
		dict.Add("Previous Season Ladder Ranking", new string[]{"이전 시즌 래더 랭킹", "前シーズンラダーランキング", ""});
		dict.Add("Current Season Ladder Ranking", new string[]{"현재 시즌 래더 랭킹", "現在シーズンラダーランキング", ""});
		dict.Add("PvP 3:3 Ranking", new string[]{"PvP 3:3 랭킹", "PvP 3:3 ランキング", ""});
		dict.Add("PvP 5:5 Ranking", new string[]{"PvP 5:5 랭킹", "PvP 5:5 ランキング", ""});
		dict.Add("PvP 8:8 Ranking", new string[]{"PvP 8:8 랭킹", "PvP 8:8 ランキング", ""});
		dict.Add("Receive", new string[]{"받기", "入手", ""});
		dict.Add("Remain", new string[]{"남은 시간", "残り時間", ""});
		dict.Add("Season Ladder", new string[]{"시즌 래더", "シーズンラダー", ""});
		dict.Add("Invite Guild", new string[]{"길드 초대", "ギルド招待", ""});
		dict.Add("Request Friend", new string[]{"친구 초대", "友達を招待", ""});
		dict.Add("Report", new string[]{"신고", "レポート", ""});
		dict.Add("To apply the VIP item\r\nyou have to restart the game.", new string[]{"VIP 아이템을 적용하기위해\r\n게임을 다시 시작해야합니다.", "VIPアイテムを適用するために,\r\nゲームを再起動する必要がします.", ""});
		dict.Add("VIP Package 1", new string[]{"VIP 패키지 1", "VIPパッケージ1", ""});
		dict.Add("VIP Package 2", new string[]{"VIP 패키지 2", "VIPパッケージ2", ""});
		dict.Add("Daily: Game Speed 2X(2 Hour), Magic Item Find Change +30%(2 Hour)", new string[]{
			"매일: 게임속도 2배속(2 시간), 매직 아이템 획득 확률+30%(2 시간)", 
			"毎日:ゲームの速度2倍速(2時間),マジックアイテム獲得確率+30％(2時間)", 
			""}
		);
		dict.Add("Daily: Game Speed 2X(12 Hour), Magic Item Find Change +30%(12 Hour)", new string[]{
			"매일: 게임속도 2배속(12 시간), 매직 아이템 획득 확률+30%(12 시간)", 
			"毎日:ゲームの速度2倍速(12時間),マジックアイテム獲得確率+30％(12時間)", 
			""}
		);
		dict.Add("Not enough heart for PvP.", new string[]{"하트가 부족합니다.", "ハートが不足します.", ""});
		dict.Add("Check out the gift box\r\nin the inventory menu.", new string[]{"인벤토리 메뉴의 선물함을\r\n확인해보세요.", "インベントリメニューの物を\r\n確認してください.", ""});
		dict.Add("You have to update the latest version.", new string[]{"최신 버전으로 업데이트를 해야합니다.", "最新バージョンに更新する必要があります.", ""});
		dict.Add("Sword of Knight", new string[]{"기사의 검", "騎士の剣", ""});
		dict.Add("Staff of Chaos", new string[]{"혼돈의 지팡이", "混沌の杖", ""});
		dict.Add("Bow of Slaughter", new string[]{"학살의 활", "虐殺の弓", ""});
		dict.Add("Game Paused", new string[]{"게임 일시정지", "ゲーム一時停止", ""});
		dict.Add("Set Auto", new string[]{"자동 설정", "自動設定", ""});
		dict.Add("Unset Auto", new string[]{"자동 설정 해제", "自動設定を解除", ""});
		dict.Add("Epic Item Random Box", new string[]{"에픽 아이템 랜덤 박스", "エピックアイテムランダムボックス", ""});
		dict.Add("You can get an epic item by random.", new string[]{"에픽 아이템 중 한 개를 랜덤으로 받습니다.", "エピックアイテムの中一個をランダムに受け取ります.", ""});
		dict.Add("Legend~Artifact Item Random Box", new string[]{"전설~유물 아이템 랜덤 박스", "伝説~遺物アイテムランダムボックス", ""});
		dict.Add("You can get a legend item or an artifact item by random.", new string[]{"전설~유물 아이템 중 한 개를 랜덤으로 받습니다.", "伝説や遺物アイテムの中一個をランダムに受け取ります.", ""});
		dict.Add("Max Clear Stage: {0}", new string[]{"최고 클리어 스테이지: {0}", "最高クリアステージ: {0}", ""});
		// The bracketed hex tags and the [-] closers are copied unchanged into both translations,
		// with {0} to {2} inside them. Keeping the tags and placeholders identical keeps the
		// colours and the argument mapping the same in every language.
		dict.Add("Drop Rate: [00FF00]Rare({0}%)[-] [FF00FF]Epic({1}%)[-] [FF0000]Legend({2}%)[-]", new string[]{
			"드랍율: [00FF00]레어({0}%)[-] [FF00FF]에픽({1}%)[-] [FF0000]전설({2}%)[-]", 
			"ドロップ率: [00FF00]レア({0}%)[-] [FF00FF]エピック({1}%)[-] [FF0000]伝説({2}%)[-]", 
			""}
		);
		dict.Add("Greatsword of Chaos", new string[]{"혼돈의 대검", "カオスのグレートソード", ""});
		dict.Add("Artifact", new string[]{"유물", "遺物", ""});
		dict.Add("Longbow of Ancient", new string[]{"고대의 장궁", "古代のロングボウ", ""});
		dict.Add("Staff of King", new string[]{"왕의 스태프", "王のスタッフ", ""});
		dict.Add("Shield Wall", new string[]{"철벽 방패", "鉄壁の盾", ""});
		dict.Add("Substance", new string[]{"마법 물질", "魔法の物質", ""});
		dict.Add("Rune", new string[]{"룬", "ルーン", ""});
		dict.Add("Magic Chance", new string[]{"매직 찬스", "マジックチャンス", ""});
		dict.Add("Gold Increase", new string[]{"골드 획득량", "ゴールド獲得量", ""});
		dict.Add("Jewel Increase", new string[]{"보석 획득량", "宝石獲得量", ""});
		dict.Add("Attack(SpellPower)", new string[]{"공격력(주문력)", "攻撃力(注文力)", ""});
		dict.Add("Do you want to expand your rune slot?", new string[]{"룬 슬롯을 추가할까요?", "ルーンスロットを追加したいですか?", ""});
		// Any key added after this one must differ from every key above. Otherwise Init throws at
		// that Add and every entry after it is never added.
		dict.Add("It applies to all characters.", new string[]{"모든 캐릭터에 적용됩니다.", "すべての文字に適用されます.", ""});
	}


    /// <summary>
    /// Created by its field initializer before any static method of Locale runs. Init can therefore
    /// Add right away, and Text finds an empty table rather than null when Init has not run. It is
    /// public, so code outside this class can also read or change entries.
    /// </summary>
    public static Dictionary<string, string[]> dict = new Dictionary<string, string[]>();

    /// <summary>
    /// Returns the display text for key s. For example, with the language set to Korean,
    /// Text("Gold") finds {"골드", "ゴールド", ""} and returns element 0. Under English, the lookup is
    /// skipped and "Gold" comes back unchanged.
    /// </summary>
    public static string Text(string s)
    {
        // Only Korean and Japanese have translations. Every other language returns s at once, with
        // no lookup, no logging, and no exception even when s is null.
        if (DataManager.language == SystemLanguage.Korean ||
            DataManager.language == SystemLanguage.Japanese) 
        {
            string[] t;
            // TryGetValue leaves t null when the key is absent. It throws ArgumentNullException
            // for a null s, which can only happen on this Korean or Japanese path.
            dict.TryGetValue(s, out t);
            if (t == null)
            {
                // Writes "null:" plus the key to the Unity console, then falls back to the key. A
                // missing translation shows English text instead of nothing, and the log names the
                // key to add.
                Debug.Log("null:" + s);
                return s;
            }

            // Index 0 holds Korean and index 1 holds Japanese, matching the order used in every
            // Add in Init.
            if (DataManager.language == SystemLanguage.Korean)
                return t[0];
            else if (DataManager.language == SystemLanguage.Japanese)
                return t[1];
            else
                return s;
        }
        else
            return s;
    }


    /// <summary>
    /// Returns true for any of the three Chinese SystemLanguage values and false for every other
    /// language.
    /// </summary>
    static bool IsChineses()
    {
        if (DataManager.language == SystemLanguage.Chinese ||
            DataManager.language == SystemLanguage.ChineseSimplified ||
            DataManager.language == SystemLanguage.ChineseTraditional)
            return true;

        return false;
    }
}
