insert into administrator values (1, 'City Care Hospital', '12 Park Road, Pune', 'Opposite Central Bus Stand',
    '  Since 1985 we treat the city & its people.' || char(13) || char(10) || 'Beds < 200, doctors > 40.',
    '020-555-0101', 'OPD closed on Sunday.', 'All major insurers', 1, 2);
insert into thumbnail values (1, 'image/hospital-1.jpg');
insert into administrator values (2, 'Green Valley Clinic', 'Hill Street 4, Nashik', '', '', '', '', '', 0, null);
