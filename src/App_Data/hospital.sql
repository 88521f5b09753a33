create table administrator (
    hid int primary key,
    hname nvarchar(100),
    addr nvarchar(200),
    landmark nvarchar(100),
    aboutus nvarchar(4000),
    customer_support nvarchar(50),
    notice nvarchar(4000),
    mediclaim nvarchar(200),
    ambulance int,
    Blood_bank int
);
create table thumbnail (
    hid int,
    thumbpic nvarchar(200)
);
