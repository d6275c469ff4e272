// 인벤토리 클래스들은 Lobby.Inventory 에 있다. using Lobby; 만 쓴 파일들이 Inventory.SlotData,
// Inventory.PetInventoryController … 로 부르므로 그 이름을 이 네임스페이스로 잇는다.
global using Inventory = Lobby.Inventory;
