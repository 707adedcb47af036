// Namespaces that the scripts import but that hold none of the game's types. Declared empty so
// that their using lines compile.
namespace CalabashUtils { }
namespace FactoryModel { }
namespace model { }
namespace SUIFW { }
namespace SDK { }
namespace SDKErrorCode { }
namespace GALMETOR.Framework { }
namespace SOLNEVEL { }
