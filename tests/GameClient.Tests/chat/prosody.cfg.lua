-- 게임 채팅 서버 (MatriXClient 가 붙는 XMPP 서버): 이 기계의 루프백에서만, 시작한 쪽이 준 포트와 데이터 폴더로.
-- ChatServer.cs (테스트) 가 prosody -F --config 로 띄운다: KM_CHAT_PORT, KM_CHAT_DATA 환경 변수.
-- 캐릭터 이름이 채팅 사용자다: 처음 붙을 때 스스로 가입하고 (in-band registration), 채널과 길드 방은 conference 서비스에 있다.

run_as_root = true
data_path = ENV_KM_CHAT_DATA
pidfile = ENV_KM_CHAT_DATA .. "/prosody.pid"

interfaces = { "127.0.0.1" }
c2s_ports = { tonumber(ENV_KM_CHAT_PORT) }
s2s_ports = { }
http_ports = { }
https_ports = { }
c2s_direct_tls_ports = { }
certificates = ENV_KM_CHAT_DATA

modules_enabled = { "disco"; "saslauth"; "register"; "roster"; "presence"; "message"; "iq"; "ping" }
modules_disabled = { "s2s"; "tls"; "offline"; "c2s_csi" }

-- 루프백뿐이라 암호화 없이 PLAIN 으로 로그인하고 가입한다.
authentication = "internal_plain"
allow_registration = true
c2s_require_encryption = false
allow_unencrypted_plain_auth = true
storage = "internal"

log = { info = ENV_KM_CHAT_DATA .. "/prosody.log" }

VirtualHost "localhost"

-- 채널 (channel_N) 과 길드 (guild_ID) 방: 첫 사람이 들어오면 생기고, 잠그지 않는다.
Component "conference.localhost" "muc"
	muc_room_locking = false
	restrict_room_creation = false
