// IoD 数据上传契约
namespace netstd JalnoNor.DAQ.ThriftSDK.Model

struct ImageContent {
  1: string ImgType,
  2: string ImgUrl,
  3: binary ImgData
}

struct VehicleInfo {
  1: string Guid,
  2: string RoadCode,
  3: string ChannelCode,
  4: string DeviceCode,
  5: string PlateNumber,
  6: string PlateColor,
  7: string PlateType,
  8: string VehicleColor,
  9: string VehicleType,
  10: string VehicleSpeed,
  11: string VehicleLength,
  12: string DirectionType,
  13: string VehicleBrand,
  14: string VehicleSubBrand,
  15: string VehicleNK,
  16: string VehicleBelong,
  17: string PeccancyType,
  18: string AccessTime,
  19: list<ImageContent> ImageList
}

struct FaceInfo {
  1: string Guid,
  2: string DeviceCode,
  3: string AccessTime,
  4: list<ImageContent> ImageList
}

service IoDService {
  i32 onUploadVehicleInfos(1: list<VehicleInfo> vehicleInfos),
  i32 onUploadFaceInfos(1: list<FaceInfo> faceInfos)
}
