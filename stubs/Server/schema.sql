-- Stand-in for the game server's database: the tables the client's SQL and the server stand-in use, and seed data.
CREATE TABLE IF NOT EXISTS user (
    id_user INTEGER PRIMARY KEY AUTOINCREMENT,
    id_login TEXT NOT NULL,
    type_login INT NOT NULL,
    name_user TEXT NOT NULL,
    money_user BIGINT NOT NULL DEFAULT 0,
    url_avatar TEXT NOT NULL DEFAULT '',
    money_put_card BIGINT NOT NULL DEFAULT 0,
    money_iap BIGINT NOT NULL DEFAULT 0,
    money_get_card BIGINT NOT NULL DEFAULT 0,
    num_ads INT NOT NULL DEFAULT 0,
    last_login BIGINT NOT NULL DEFAULT 0,
    login_count INT NOT NULL DEFAULT 0
);
CREATE TABLE IF NOT EXISTS transation (
    id_transaction INTEGER PRIMARY KEY AUTOINCREMENT,
    id_user INT NOT NULL,
    description TEXT NOT NULL,
    date_transaction BIGINT NOT NULL,
    money_old BIGINT NOT NULL,
    money_new BIGINT NOT NULL
);
CREATE TABLE IF NOT EXISTS iap_request (
    id_iap INTEGER PRIMARY KEY AUTOINCREMENT,
    id_product_iap TEXT,
    time_create BIGINT,
    time_success BIGINT,
    state_iap INT,
    id_transaction TEXT,
    data TEXT,
    id_user INT
);
CREATE TABLE IF NOT EXISTS mail (
    id_mail INTEGER PRIMARY KEY AUTOINCREMENT,
    id_user INT NOT NULL,
    title TEXT NOT NULL,
    content TEXT NOT NULL,
    status_mail INT NOT NULL DEFAULT 0,
    name_user_send TEXT NOT NULL,
    is_admin INT NOT NULL,
    time_send_mail BIGINT NOT NULL
);
CREATE TABLE IF NOT EXISTS event (
    id_event INTEGER PRIMARY KEY AUTOINCREMENT,
    name_event TEXT NOT NULL,
    content_event TEXT NOT NULL,
    url_event TEXT NOT NULL,
    money_event INT NOT NULL,
    time_event BIGINT NOT NULL
);
CREATE TABLE IF NOT EXISTS event_code (
    id_code INTEGER PRIMARY KEY AUTOINCREMENT,
    id_event INT NOT NULL,
    code TEXT NOT NULL,
    id_user INT NOT NULL DEFAULT 0
);
CREATE TABLE IF NOT EXISTS reward (
    id_reward INTEGER PRIMARY KEY AUTOINCREMENT,
    value_reward INT NOT NULL,
    name_telcom TEXT NOT NULL,
    money_change INT NOT NULL,
    name_card TEXT NOT NULL
);
CREATE TABLE IF NOT EXISTS reward_request (
    id_request_reward INTEGER PRIMARY KEY AUTOINCREMENT,
    id_user INT NOT NULL,
    id_reward INT NOT NULL,
    time_reward BIGINT NOT NULL,
    state INT NOT NULL DEFAULT 0, -- 0 open, 1 given, -1 refused
    seri_card TEXT,
    number_card TEXT
);
CREATE TABLE IF NOT EXISTS config (
    per_eat_boss INT NOT NULL,
    per_no_push_money_eat_boss INT NOT NULL,
    per_vip_eat_boss INT NOT NULL,
    time_show_boss INT NOT NULL,
    is_active_get_card INT NOT NULL,
    is_active_push_card INT NOT NULL,
    is_active_iap INT NOT NULL,
    mul_fish INT NOT NULL,
    auto_reward INT NOT NULL
);
CREATE TABLE IF NOT EXISTS vip (
    id_user INTEGER PRIMARY KEY
);
-- Why the next money change happens and its time; the server sets it, the trigger logs it (an UpdateDB statement
-- finds it empty and is logged as such).
CREATE TABLE IF NOT EXISTS money_reason (
    description TEXT,
    at BIGINT
);
CREATE TRIGGER IF NOT EXISTS money_log AFTER UPDATE OF money_user ON user WHEN old.money_user <> new.money_user
BEGIN
    INSERT INTO transation (id_user, description, date_transaction, money_old, money_new)
    VALUES (new.id_user, COALESCE((SELECT description FROM money_reason), 'UpdateDB'),
        COALESCE((SELECT at FROM money_reason), CAST(strftime('%s', 'now') AS INTEGER) * 1000),
        old.money_user, new.money_user);
END;
INSERT INTO reward (value_reward, name_telcom, money_change, name_card)
SELECT v, t, v * 10, t || ' ' || (v / 1000) || 'K'
FROM (SELECT 10000 AS v UNION ALL SELECT 20000 UNION ALL SELECT 50000)
CROSS JOIN (SELECT 'vietel' AS t UNION ALL SELECT 'mobi' UNION ALL SELECT 'vina')
WHERE NOT EXISTS (SELECT 1 FROM reward);
INSERT INTO config SELECT 5, 2, 10, 10, 1, 1, 1, 0, 0 WHERE NOT EXISTS (SELECT 1 FROM config);
